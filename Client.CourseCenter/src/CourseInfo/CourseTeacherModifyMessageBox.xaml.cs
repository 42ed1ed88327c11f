/*
 * Code-behind of the chief-teacher dialog: it builds its XAML content and binds it to the view
 * model it is given.
 */
using System.Windows.Controls;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Regions;

namespace Client.CourseCenter.CourseInfo
{
    /// <summary>
    /// CourseTeacherModifyMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CourseTeacherModifyMessageBox : UserControl
    {
        public CourseTeacherModifyMessageBox(CourseTeacherModifyMessageBoxViewModel viewModel)
        {
            InitializeComponent();
            // Nothing here fills the view model, so its InitializeCourseInfo must run before the
            // dialog is shown.
            DataContext = viewModel;
        }
    }
}
