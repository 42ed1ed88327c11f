/*
 * Code-behind for the teacher assignment panel: it receives its view model by constructor
 * injection and sets it as DataContext, so the XAML bindings resolve against it.
 */
using System.Windows.Controls;

namespace Client.CourseTabs.Assignment.Panel
{
    /// <summary>
    /// Interaction logic for AssignmentTeacherPanel.xaml
    /// </summary>
    public partial class AssignmentTeacherPanel : UserControl
    {
        public AssignmentTeacherPanel(AssignmentTeacherPanelViewModel assignmentTeacherPanelViewModel)
        {
            InitializeComponent();
            DataContext = assignmentTeacherPanelViewModel;
        }
    }
}
