/*
 * Hosts a message-box view bound to the CourseDescriptionModifyMessageBoxViewModel passed in,
 * which becomes its DataContext right after the XAML is loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.CourseCenter.CourseInfo
{
    /// <summary>
    /// Interaction logic for CourseDescriptionModifyMessageBox.xaml
    /// </summary>
    public partial class CourseDescriptionModifyMessageBox : UserControl
    {
        public CourseDescriptionModifyMessageBox(CourseDescriptionModifyMessageBoxViewModel courseDescriptionModifyMessageBoxViewModel)
        {
            InitializeComponent();
            this.DataContext = courseDescriptionModifyMessageBoxViewModel;
        }
    }
}
