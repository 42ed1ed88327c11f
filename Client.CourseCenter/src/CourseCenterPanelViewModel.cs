/*
 * Decides which course-centre tabs sit in CourseCenterTabRegion. IsNavigationTarget returns true,
 * so Prism reuses this view model on every navigation. Each time, OnNavigatedTo re-checks every
 * tab's rules against the current login and adds or removes the shared tab instances.
 * GotoMyCourses switches to the "my courses" tab only when that tab is present.
 */
using System.Collections.Generic;
using System.Linq;
using Client.CourseCenter.Panel;
using Client.CourseTabs.Learning.Interface;
using Client.Infrastructure;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;

namespace Client.CourseCenter
{
    /// <summary>
    /// 课程中心：每次导航到课程中心时，按各页签的规则（教学域的课程中心模块）把页签放进
    /// CourseCenterTabRegion 或取出。
    /// </summary>
    public class CourseCenterPanelViewModel : NotificationObject, INavigationAware
    {
        private readonly IRegionManager _regionManager;

        public CourseCenterPanelViewModel(IRegionManager regionManager)
        {
            _regionManager = regionManager;
        }

        /// <summary>
        /// The tab views, each resolved by the name the module registers it under (one shared
        /// instance per name). Resolved on the first navigation, when a user is logged in.
        /// </summary>
        public List<ICourseCenterContentPanel> TabLists { get; set; }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The list is built once. Later navigations reuse the same five instances, so a tab
            // removed earlier can be added back.
            if (TabLists == null)
            {
                TabLists = new List<ICourseCenterContentPanel>
                {
                    ServiceLocator.Current.GetInstance<MyCoursesPanel>("MyCoursesPanel"),
                    ServiceLocator.Current.GetInstance<NoticePanel>("NoticePanel"),
                    ServiceLocator.Current.GetInstance<DepartmentCoursesPanel>("DepartmentCoursesPanel"),
                    ServiceLocator.Current.GetInstance<WeiXinAnnoucementPanel>("WeiXinAnnoucementPanel"),
                    ServiceLocator.Current.GetInstance<MasterDepartmentCoursesPanel>("MasterDepartmentCoursesPanel")
                };
            }
            foreach (var tabItem in TabLists)
            {
                ReuniteViews(tabItem);
            }
        }

        public void ReuniteViews(ICourseCenterContentPanel contentPanel)
        {
            var region = _regionManager.Regions[RegionNames.CourseCenterTabRegion];
            // All returns true for an empty rule list, so a tab with no rules is always shown.
            // Rules are invoked on every navigation until one returns false.
            var allowed = contentPanel.Rules.All(rule => rule.Invoke());
            // The Contains checks make this step idempotent. Navigating again with the same
            // outcome neither adds a tab twice nor removes one that is absent.
            if (allowed && !region.Views.Contains(contentPanel))
            {
                region.Add(contentPanel);
            }
            if (!allowed && region.Views.Contains(contentPanel))
            {
                region.Remove(contentPanel);
            }
        }

        /// <summary>
        /// 回到“我的课堂”页签
        /// </summary>
        public void GotoMyCourses()
        {
            var region = _regionManager.Regions[RegionNames.CourseCenterTabRegion];
            var myCoursesPanel = ServiceLocator.Current.GetInstance<MyCoursesPanel>("MyCoursesPanel");
            // When the rules have taken the tab out, this call does nothing.
            if (region.Views.Contains(myCoursesPanel))
            {
                region.Activate(myCoursesPanel);
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
