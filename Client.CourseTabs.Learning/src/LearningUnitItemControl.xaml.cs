/*
 * Code-behind for a user control; the constructor only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.CourseTabs.Learning
{
	/// <summary>
	/// LearningUnitItemControl.xaml 的交互逻辑
	/// </summary>
	public partial class LearningUnitItemControl : UserControl
	{

		public LearningUnitItemControl()
		{
			this.InitializeComponent();
		}

	}
}
