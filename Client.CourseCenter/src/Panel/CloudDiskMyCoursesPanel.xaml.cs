/*
 * Hosts the cloud-disk courses tab. It binds the injected MyCoursesPanelViewModel as its data
 * context, runs that model's LoadedCommand each time the tab loads, and scrolls the course list by
 * hand on mouse-wheel input.
 */
using System.Windows.Input;
using Client.Infrastructure.ServiceInterface;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Regions;

namespace Client.CourseCenter.Panel
{
    /// <summary>
    ///     CloudDiskMyCoursesPanel.xaml 的交互逻辑
    /// </summary>
    [ViewSortHint("20")]
    public partial class CloudDiskMyCoursesPanel : MetroTabItem
    {
        public CloudDiskMyCoursesPanel(MyCoursesPanelViewModel cloudDiskMyCoursesPanelViewModel)
        {
            InitializeComponent();
            DataContext = cloudDiskMyCoursesPanelViewModel;
            Loaded += (sender, e) => cloudDiskMyCoursesPanelViewModel.LoadedCommand.Execute();
        }

        private void UIElement_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel-up gives a positive Delta, so a Delta of 120 lowers the offset by 120 and
            // moves the list up.
            CourselistScroll.ScrollToVerticalOffset(CourselistScroll.VerticalOffset + e.Delta * -1);
        }
    }
}
