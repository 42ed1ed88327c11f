/*
 * Hosts the assignment publish message box view and binds it to the view model instance that the
 * caller passes in.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.CourseTabs.Assignment
{
    /// <summary>
    /// Interaction logic for AssignmentPublishMessageBox.xaml
    /// </summary>
    public partial class AssignmentPublishMessageBox : UserControl
    {
        public AssignmentPublishMessageBox(AssignmentPublishMessageBoxViewModel assignmentPublishMessageBoxViewModel)
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against the passed view
            // model.
            DataContext = assignmentPublishMessageBoxViewModel;
        }
    }
}
