/*
 * The course page's announcement tab view. The container builds it with its view model and the
 * login service, and its view model becomes DataContext. Visibility comes from its Rules list,
 * which the tab host evaluates; each rule reads the login state at evaluation time.
 */
using System;
using System.Collections.Generic;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using MahApps.Metro.Controls;

namespace Client.CourseTabs.Announcement
{
    /// <summary>
    /// AnnouncementPanel.xaml 的交互逻辑
    /// </summary>
    public partial class AnnouncementPanel : MetroTabItem, ICourseMainPageTabItemView
    {
        /// <summary>
        /// Kept so the rule lambda reads CurrentRegin when it runs, not at construction. This way a
        /// domain chosen after the tab is created is still honoured.
        /// </summary>
        private readonly ILoginBusinessService _loginBusinessService;

        public AnnouncementPanel(AnnouncementPanelViewModel viewModel, ILoginBusinessService loginBusinessService)
        {
            _loginBusinessService = loginBusinessService;
            InitializeComponent();
            DataContext = viewModel;

            // Tab is offered only while the current login's course tab modules include
            // "AnnouncementPanel".
            Rules = new List<Func<bool>>
            {
                () => _loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("AnnouncementPanel")
            };
        }

        /// <summary>
        /// Public and settable, so the tab host can read, replace or extend the rules after
        /// construction.
        /// </summary>
        public List<Func<bool>> Rules { get; set; }
    }
}
