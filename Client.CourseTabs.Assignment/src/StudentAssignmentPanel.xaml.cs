/*
 * Hosts the student assignment panel and sets the view model it receives as its DataContext, so
 * the markup binds to the current course, student assignment and back commands.
 */
using System.Windows.Controls;
using Client.CourseTabs.Assignment.Panel;
using MahApps.Metro.Controls.Dialogs;

namespace Client.CourseTabs.Assignment
{
    /// <summary>
    /// StudentAssignmentPanel.xaml 的交互逻辑
    /// </summary>
    public partial class StudentAssignmentPanel : UserControl
    {
        public StudentAssignmentPanel(StudentAssignmentPanelViewModel studentAssignmentPanelViewModel)
        {
            InitializeComponent();

            this.DataContext = studentAssignmentPanelViewModel;
        }
    }
}
