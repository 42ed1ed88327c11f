/*
 * Backs the course member tab, which pages through a course's students. The paging state is kept
 * in static fields of CourseMemberBusinessService, and the view model also reads those fields. The
 * next and previous buttons move currentPage inside its bounds, ask the shared service instance to
 * reload the students for that page, and then call SetText, which refreshes the 1-based page
 * labels on the view model. The tab is offered only when its Rules entry passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Regions;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ServiceInterface;
using Client.CourseTabs.Learning.Service;

namespace Client.CourseTabs.Learning.CourseMember
{
    [ViewSortHint("50")]
    public partial class MemberPanel : MetroTabItem, ICourseMainPageTabItemView
    {
        private readonly ILoginBusinessService _loginBusinessService;
        /// <summary>
        /// Kept so that SetText can write the page labels onto the same view model that serves as
        /// the DataContext.
        /// </summary>
        MemberPanelViewModel instanceMemberPanelViewModel;
        public MemberPanel(MemberPanelViewModel memberPanelViewModel, ILoginBusinessService loginBusinessService)
        {
            _loginBusinessService = loginBusinessService;
            InitializeComponent();
            DataContext = memberPanelViewModel;
            // Placeholder text ("Loading...") that stays on screen until SetText runs on Loaded
            // and replaces it with the real page count.
            memberPanelViewModel.PagesNum = "加载中...";
            instanceMemberPanelViewModel = memberPanelViewModel;

            // The single rule passes only when the current login's course tab module list contains
            // "MemberPanel". It reads CurrentRegin.Model each time it is evaluated, not once here.
            this.Rules = new List<Func<bool>>
            {
                () => this._loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("MemberPanel")
            };

            this.Loaded += MemberPanel_Loaded;
        }

        void MemberPanel_Loaded(object sender, RoutedEventArgs e)
        {
            SetText();
        }

        public void SetText()
        {
            // The extra-pages panel is visible only when there is at most one course class. Hidden
            // keeps the panel's layout space instead of collapsing it.
            if (CourseMemberBusinessService.CourseClassesCountNum > 1)
            {
                panelMorePages.Visibility = Visibility.Hidden;
            }
            else
            {
                panelMorePages.Visibility = Visibility.Visible;
            }
            // Pages are stored 0-based and displayed 1-based. For example, currentPage 0 and
            // pageNum 2 display "1" and "3", so pageNum is the index of the last page.
            instanceMemberPanelViewModel.CurrentPagesNum = (CourseMemberBusinessService.currentPage + 1).ToString();
            instanceMemberPanelViewModel.PagesNum = (CourseMemberBusinessService.pageNum + 1).ToString();
            // Each refresh switches the member tabs back to the first one.
            tabMembers.SelectedIndex = 0;
        }

        
        private void UIElement1_OnMouseWheel(
           object sender, MouseWheelEventArgs e)
        {
            // A wheel-up Delta is positive, so subtracting it scrolls up. For example, Delta 120
            // at offset 300 moves to offset 180.
            ScrollFrame1.ScrollToVerticalOffset(
               ScrollFrame1.VerticalOffset + e.Delta * -1);
        }

        private void UIElement2_OnMouseWheel(
           object sender, MouseWheelEventArgs e)
        {
            ScrollFrame2.ScrollToVerticalOffset(
               ScrollFrame2.VerticalOffset + e.Delta * -1);
        }

        public List<Func<bool>> Rules { get; set; }

        private void btnNextPage_Click(object sender, RoutedEventArgs e)
        {
            // pageNum is the last valid index, so with pageNum 2 only pages 0, 1 and 2 are
            // reachable.
            if (CourseMemberBusinessService.currentPage >= CourseMemberBusinessService.pageNum)
                return;
            CourseMemberBusinessService.currentPage++;
            // The students for the new page are reloaded before SetText, so the labels and the
            // list change together.
            CourseMemberBusinessService.courseMemberBusinessServiceInstance.ResetStudents(CourseMemberBusinessService.currentPage);
            SetText();
        }

        private void btnLastPage_Click(object sender, RoutedEventArgs e)
        {
            // Page 0 is the lower bound, and a click there does nothing.
            if (CourseMemberBusinessService.currentPage <= 0)
                return;
            CourseMemberBusinessService.currentPage--;
            CourseMemberBusinessService.courseMemberBusinessServiceInstance.ResetStudents(CourseMemberBusinessService.currentPage);
            SetText();
        }
    }
}
