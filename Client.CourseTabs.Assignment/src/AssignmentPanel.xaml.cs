/*
 * A course tab that binds to the assignment panel view model, registers its inner content host as
 * a Prism region so other views can be shown inside it, and exposes visibility rules. The rules
 * are lambdas, so they read the current login and current course each time they are invoked, not
 * when the tab is built.
 */
using System;
using System.Collections.Generic;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Regions;

namespace Client.CourseTabs.Assignment
{
    /// <summary>
    /// AssignmentPanel.xaml 的交互逻辑
    /// </summary>
    [ViewSortHint("25")]
    public partial class AssignmentPanel : MetroTabItem, ICourseMainPageTabItemView
    {
        private readonly ICourseCenterBusinessService _centerBusinessService;
        private readonly ILoginBusinessService _loginBusinessService;

        public AssignmentPanel(
            AssignmentPanelViewModel assignmentPanelViewModel,
            IRegionManager regionManager,
            ICourseCenterBusinessService centerBusinessService,
            ILoginBusinessService loginBusinessService)
        {
            _centerBusinessService = centerBusinessService;
            _loginBusinessService = loginBusinessService;
            InitializeComponent();

            DataContext = assignmentPanelViewModel;

            // This must follow InitializeComponent, because the AssignmentMainRegion element is
            // only created when the XAML is loaded.
            RegionManager.SetRegionName(AssignmentMainRegion, Constants.AssignmentMainRegion);

            // Both predicates read through the stored services at evaluation time; if the current
            // login or current course is null at that point, the lambda throws instead of
            // returning false.
            Rules = new List<Func<bool>>
                           {
                               () => _loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("AssignmentPanel"),
                               () => _centerBusinessService.CurrentCourse.IsAboveStudent
                           };
        }

        /// <summary>
        /// 显示的规则
        /// </summary>
        public List<Func<bool>> Rules { get; set; }
    }
}
