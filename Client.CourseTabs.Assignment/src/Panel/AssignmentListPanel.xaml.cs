/*
 * A user control that receives its view model through the constructor, loads its XAML, and then
 * uses that view model as its data context.
 */
using System.Windows.Controls;

namespace Client.CourseTabs.Assignment.Panel
{
    /// <summary>
    /// AssignmentListPanel.xaml 的交互逻辑
    /// </summary>
    public partial class AssignmentListPanel : UserControl
    {
        public AssignmentListPanel(AssignmentListPanlViewModel assignmentListPanlViewModel)
        {
            InitializeComponent();
            DataContext = assignmentListPanlViewModel;
        }
    }
}
