/*
 * A course main-page tab that shows statistics and has previous and next buttons for a paged
 * student list. The constructor sets the data context, names a Prism region, and registers a rule
 * that checks whether the current login's course tab modules include "StatisticsPanel". Paging
 * state lives in static fields of CourseMemberBusinessService. Each button moves currentPage, asks
 * the shared service instance to reload the students, and then refreshes the page text on a shared
 * ProgressClassViewModel instance.
 */
namespace Client.CourseTabs.Learning.Statistics
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media.Animation;
    using System.Collections.Generic;
    using MahApps.Metro.Controls;
    using Microsoft.Practices.Prism.Regions;
    using Client.CourseTabs.Learning.Service;
    using Client.Infrastructure.ViewInterface;
    using Client.Infrastructure.ServiceInterface;

    [ViewSortHint("60")]
    public partial class StatisticsPanel : MetroTabItem, ICourseMainPageTabItemView
    {
        /// <summary>
        /// Each new panel overwrites this field, so it always holds the panel constructed most
        /// recently.
        /// </summary>
        public static StatisticsPanel statisticsPanelInstance;
        private readonly ILoginBusinessService _loginBusinessService;

        public StatisticsPanel(StatisticsPanelViewModel viewModel, ILoginBusinessService loginBusinessService)
        {
            this._loginBusinessService = loginBusinessService;
            this.InitializeComponent();
            this.DataContext = viewModel;

            // Naming the element in code lets Prism place views registered for
            // "ProgressCatalogRegion" into it.
            RegionManager.SetRegionName(ProgressCatalogRegion, "ProgressCatalogRegion");

            this.Rules = new List<Func<bool>>
            {
                () =>
                {
                    // The check runs each time the rule is invoked, not at construction, so it
                    // reflects the login at that moment.
                    return this._loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("StatisticsPanel");
                }
            };
            this.Loaded += StatisticsPanel_Loaded;
            statisticsPanelInstance = this;
        }

        void StatisticsPanel_Loaded(object sender, RoutedEventArgs e)
        {
            this.SetText();
        }

        public List<Func<bool>> Rules
        {
            get; set;
        }

        /// <summary>
        /// 更新页数显示文本框值
        /// </summary>
        public void SetText()//学生课程进度分页
        {
            // Any exception, such as a NullReferenceException when the shared view-model instance
            // is not set, is logged here rather than thrown out of the Loaded handler or the
            // button clicks.
            try
            {
                // Page fields are zero-based and the display adds one: currentPage 0 and pageNum 2
                // show page 1 of 3.
                Client.Infrastructure.ViewModel.ProgressClassViewModel.instanceProgressClassViewModel.CurrentPagesNum = CourseMemberBusinessService.currentPage + 1;
                Client.Infrastructure.ViewModel.ProgressClassViewModel.instanceProgressClassViewModel.PagesNum = CourseMemberBusinessService.pageNum + 1;
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                PublishLogger.LogCls.WriteLog(
                    PublishLogger.LogCls.LogPath, "<StatisticsPanel.SetText>__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// 跳转到上一页.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLastPage_Click(object sender, RoutedEventArgs e)
        {
            // Already on the first page, so the click does nothing.
            if (CourseMemberBusinessService.currentPage <= 0)
            {
                return;
            }
            // The page changes before ResetStudents so that the target page is reloaded. SetText
            // runs afterwards so the display shows the new page.
            CourseMemberBusinessService.currentPage--;
            CourseMemberBusinessService.courseMemberBusinessServiceInstance.ResetStudents(
                CourseMemberBusinessService.currentPage);
            this.SetText();
        }

        /// <summary>
        /// 跳转到下一页.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // pageNum is the last valid zero-based index: with pageNum 2 the pages are 0, 1 and 2,
            // and Next stops at 2.
            if (CourseMemberBusinessService.currentPage >= CourseMemberBusinessService.pageNum)
            {
                return;
            }
            CourseMemberBusinessService.currentPage++;
            CourseMemberBusinessService.courseMemberBusinessServiceInstance.ResetStudents(
                CourseMemberBusinessService.currentPage);
            this.SetText();
        }
    }
}
