/*
 * Lets a cloud-disk course tile be dragged out: when the mouse moves with the left button held,
 * the control wraps its CourseViewModel's model in a DragDropContainer tagged CloudDiskeCourse,
 * turns it into text and starts a copy drag with that text.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Model.WebApi;
using System.Windows.Input;

namespace Client.CourseCenter
{
    /// <summary>
    /// Interaction logic for CloudDiskCourse.xaml
    /// </summary>
    public partial class CloudDiskCourse : UserControl
    {
        public CloudDiskCourse()
        {
            InitializeComponent();
        }

        private void CloudDiskCourse_MouseMove(object sender, MouseEventArgs e)
        {
            var tile = sender as CloudDiskCourse;
            // Moves without the left button, or from a sender of another type, start no drag.
            if(tile == null||e.LeftButton != MouseButtonState.Pressed)
                return;

            var courseVM = this.DataContext as CourseViewModel;
            if(courseVM == null)
                return;
             

            var dragP = new DragDropContainer{ Data = courseVM.Model,
                                               DragDropDataType = DragDropType.CloudDiskeCourse
            };

            // The payload is passed to DoDragDrop as text, so a drop target must read it back from
            // text.
            var text = dragP.ToText();
            DragDrop.DoDragDrop(tile, text, DragDropEffects.Copy);
        }


    }
}
