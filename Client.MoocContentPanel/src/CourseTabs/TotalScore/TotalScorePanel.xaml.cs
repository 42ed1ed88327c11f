/*
 * The course page's total-score tab view, wired like the announcement tab. The view model is set
 * as DataContext, and a single rule, evaluated later by the tab host, decides whether the tab is
 * offered for the current domain.
 */
using System;
using System.Collections.Generic;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using MahApps.Metro.Controls;

namespace Client.CourseTabs.TotalScore
{
    /// <summary>
    /// TotalScorePanel.xaml 的交互逻辑
    /// </summary>
    public partial class TotalScorePanel : MetroTabItem, ICourseMainPageTabItemView
    {
        /// <summary>
        /// The lambda captures this field and dereferences CurrentRegin only when the rule runs, so
        /// the rule follows the domain current at that moment.
        /// </summary>
        private readonly ILoginBusinessService _loginBusinessService;

        public TotalScorePanel(TotalScorePanelViewModel viewModel, ILoginBusinessService loginBusinessService)
        {
            _loginBusinessService = loginBusinessService;
            InitializeComponent();
            DataContext = viewModel;

            // Tab is offered only while the current login's course tab modules include
            // "TotalScorePanel".
            Rules = new List<Func<bool>>
            {
                () => _loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("TotalScorePanel")
            };
        }

        /// <summary>
        /// Settable, so the rule list can be swapped or extended after the view is constructed.
        /// </summary>
        public List<Func<bool>> Rules { get; set; }
    }
}
