/*
 * Hosts the submit-and-feedback message box and sets the view model it receives as its DataContext
 * after InitializeComponent loads the markup, so its bindings resolve against that object.
 */
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Client.CourseTabs.Assignment
{
    /// <summary>
    /// SubmitAndFeedbackMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class SubmitAndFeedbackMessageBox : UserControl
    {
        public SubmitAndFeedbackMessageBox(SubmitAndFeedbackMessageBoxViewModel submitAndFeedbackMessageBoxViewModel)
        {
            InitializeComponent();
            this.DataContext = submitAndFeedbackMessageBoxViewModel;
        }
    }
}
