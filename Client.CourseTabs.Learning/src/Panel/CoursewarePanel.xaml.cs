/*
 * Code-behind for a Metro tab item that shows courseware. It takes its view model as DataContext
 * and stores the two injected services. It scrolls the activity list itself when the mouse wheel
 * is turned over that list.
 */
using System.Windows;
using MahApps.Metro.Controls;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Infrastructure;
using Client.Infrastructure.Exceptions;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModelInterface;
using Model.WebApi;
using Client.Infrastructure.ServiceInterface;
using Client.CourseTabs.Learning.Learning;

namespace Client.CourseTabs.Learning.Panel
{
    /// <summary>
    /// Interaction logic for CoursewarePanel.xaml
    /// </summary>
    public partial class CoursewarePanel : MetroTabItem
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;
        
        public CoursewarePanel(CoursewarePanelViewModel coursewarePanelViewModel,
            ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            InitializeComponent();
            DataContext = coursewarePanelViewModel;
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;
        }

        private void ActivityListView_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The wheel delta is negated before it is added to the offset: a delta of 120 (wheel
            // rolled away) moves the vertical offset back by 120, toward the top. The event is not
            // marked handled, so it keeps routing.
            ScrollViewer sv = GetChild.GetVisualChild<ScrollViewer>(ActivityListView);
            sv.ScrollToVerticalOffset(sv.VerticalOffset + (e.Delta * -1));
        }
    }
}
