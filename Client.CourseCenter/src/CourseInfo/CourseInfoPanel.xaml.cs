/*
 * Code-behind for the course information tab. It binds the view to the injected view model. It
 * also exposes Rules, a list of predicates based on the logged-in region's enabled tab modules and
 * on the current course's assistant-level flag. Both predicates read the services only when they
 * are called, so they reflect the login and course state at that moment, not at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Client.CourseCenter.Interface;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Regions;

namespace Client.CourseCenter.CourseInfo
{
    /// <summary>
    /// CourseInfoPanel.xaml 的交互逻辑
    /// </summary>
    [ViewSortHint("80")]
    public partial class CourseInfoPanel : ICourseMainPageTabItemView
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        private readonly ILoginBusinessService _loginBusinessService;

        public CourseInfoPanel(
            CourseInfoPanelViewModel courseInfoPanelViewModel,
            ICourseCenterBusinessService courseCenterBusinessService,
            ILoginBusinessService loginBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _loginBusinessService = loginBusinessService;
            InitializeComponent();
            // Set after InitializeComponent, so bindings declared in the markup resolve against
            // this view model.
            DataContext = courseInfoPanelViewModel;

            // For example, if the region's CourseTabModules lacks "CourseInfoPanel", the first
            // predicate returns false whatever the user's role in the course.
            Rules = new List<Func<bool>>
                             {
                                 () =>
                                 _loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains(
                                     "CourseInfoPanel"),
                                 () => _courseCenterBusinessService.CurrentCourse.IsAboveAssistant
                             };
        }

        public List<Func<bool>> Rules
        {
            get; set;
        }
    }
}
