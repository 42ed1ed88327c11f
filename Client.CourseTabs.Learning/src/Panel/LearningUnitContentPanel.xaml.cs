/*
 * Code-behind for the learning-unit content panel: the injected view model becomes its
 * DataContext, and the inner tab host is registered as the Prism region named
 * LearningUnitContentTabRegion, which the view model navigates.
 */
using System.Windows.Controls;
using Microsoft.Practices.Prism.Regions;
using MahApps.Metro.Controls;

namespace Client.CourseTabs.Learning.Panel
{
	/// <summary>
	/// LearningUnitContentPanel.xaml 的交互逻辑
	/// </summary>
	public partial class LearningUnitContentPanel : UserControl
	{
		public LearningUnitContentPanel(
			LearningUnitContentPanelViewModel learningUnitContentPanelViewModel,
			IRegionManager regionManager)
		{
			this.InitializeComponent();
			DataContext = learningUnitContentPanelViewModel;

			RegionManager.SetRegionName(LearningUnitContentTabRegion, "LearningUnitContentTabRegion");
		}
	}
}
