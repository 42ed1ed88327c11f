/*
 * Code-behind for a course detail message box; it only loads its XAML layout and sets no data
 * context here.
 */
using System.Windows.Controls;

namespace Client.CourseCenter.Panel
{
    /// <summary>
    /// CourseDetailPageMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CourseDetailPageMessageBox : UserControl
    {
        public CourseDetailPageMessageBox()
        {
            InitializeComponent();
        }
    }
}
