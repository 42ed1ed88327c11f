/*
 * View model for a course's main page. It tracks the open tab in CurrentTab and, when a tab is
 * selected through SelectedPanel, publishes TabLeftEvent for the old tab and TabEnterEvent for the
 * new one through the event aggregator. On each navigation to the page, it adds or removes the tab
 * panels in the tab content region according to each panel's Rules, activates the default panel,
 * and filters the course links the same way. The back command sends the content region to the
 * course center and asks the business service to leave the course, and a CourseLeftEvent clears
 * the open tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Client.Infrastructure;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Model.Behavior;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using MahApps.Metro.Controls;
using Client.CourseTabs.Announcement;
using Client.CourseTabs.Assignment;
using Client.CourseTabs.Learning;
using Client.CourseTabs.Learning.CourseMember;
using Client.CourseTabs.Learning.Statistics;
using Client.CourseTabs.TotalScore;
using Client.CourseCenter.CourseInfo;

namespace Client.MoocContentPanel.CourseMainPage
{
    public class CourseMainPageViewModel : NotificationObject, INavigationAware
    {
        readonly IRegionManager _regionManager;

        readonly IEventAggregator _eventAggregator;

        readonly ICourseCenterBusinessService _courseCenterBusinessService;

        string _lastMessage;
        bool _lastMessageIsOpen;

        public CourseMainPageViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, ICourseCenterBusinessService courseCenterBusinessService)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _courseCenterBusinessService = courseCenterBusinessService;
            // Starting at None means the first EnterTab call publishes only a TabEnterEvent, with
            // no matching leave.
            CurrentTab = TabEnum.None; 
            _eventAggregator.GetEvent<CourseLeftEvent>().Subscribe(OnCourseLeftEvent);
            // CurrentCourse is read live from the service, so entering a course only needs a
            // change notification for the binding.
            _eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(OnCourseEnteredEvent);

            // Every registered link is kept here. OnNavigatedTo filters them into OnShowingLinks
            // on each visit.
            CourseLinks = new List<ICourseLinkViewModel>(ServiceLocator.Current.GetAllInstances<ICourseLinkViewModel>());
            BackToCourseListPanelCommand = new DelegateCommand(BackToCourseListPanel);
            // This order is the order in which OnNavigatedTo adds the panels to the tab region.
            TabLists =
                new List<ICourseMainPageTabItemView>
                {
                    ServiceLocator.Current.GetInstance<LearningPanel>(),
                    ServiceLocator.Current.GetInstance<StatisticsPanel>(),
                    ServiceLocator.Current.GetInstance<AssignmentPanel>(),
                    ServiceLocator.Current.GetInstance<CourseInfoPanel>(),
                    ServiceLocator.Current.GetInstance<MemberPanel>(),
                    ServiceLocator.Current.GetInstance<AnnouncementPanel>(),
                    ServiceLocator.Current.GetInstance<TotalScorePanel>()
                };
            // Activation in OnNavigatedTo needs the region to hold this exact object. It therefore
            // only takes effect when the locator returns the same LearningPanel instance that was
            // placed in TabLists.
            DefaultPanel = ServiceLocator.Current.GetInstance<LearningPanel>();
        }

        private void OnCourseEnteredEvent(CourseViewModel course)
        {
            RaisePropertyChanged(() => CurrentCourse);
        }

        public TabEnum CurrentTab { get; private set; } 

        public DelegateCommand BackToCourseListPanelCommand { get; set; }

        public ICourseMainPageTabItemView DefaultPanel { get; set; }

        /// <summary>
        /// The course is not cached here, so it always reflects the service's current value.
        /// </summary>
        public CourseViewModel CurrentCourse { get { return _courseCenterBusinessService.CurrentCourse; } }

        MetroTabItem _selectedPanel;
        public MetroTabItem SelectedPanel
        {
            get
            {
                return _selectedPanel;
            }
            set
            {
                _selectedPanel = value;
                RaisePropertyChanged(() => SelectedPanel);

                // A null selection only raises the change notification and publishes no tab
                // events.
                if (SelectedPanel == null)
                {
                    return;
                }

                // Tabs whose DataContext is not an ICourseTabItemViewModel are selected without
                // any enter or leave events.
                var tabItemViewModel = SelectedPanel.DataContext as ICourseTabItemViewModel;
                if (tabItemViewModel == null)
                {
                    return;
                }

                // EnterTab runs first, so the tab events are published before the tab view model's
                // OnTabNavigated is called.
                EnterTab(tabItemViewModel.Tab);
                tabItemViewModel.OnTabNavigated();
            }
        }

        public List<ICourseMainPageTabItemView> TabLists { get; set; }
        public List<ICourseLinkViewModel> CourseLinks { get; set; }

        /// <summary>
        /// This stays null until the first OnNavigatedTo. It is replaced as a whole each time,
        /// which is why a change is raised explicitly there.
        /// </summary>
        public ObservableCollection<ICourseLinkViewModel> OnShowingLinks { get; set; }

        private void BackToCourseListPanel()
        {
            _regionManager.Regions[RegionNames.MoocContentRegion].RequestNavigate("CourseCenterPanel");
            // CleanUp runs after the navigation request has been made.
            CleanUp();
        }

        private void CleanUp()
        {
            _courseCenterBusinessService.InvokeLeaveCurrentCourseEvent();
        }

        /// <summary>
        /// Switching from Learning to Assignment publishes TabLeft(Learning) and then
        /// TabEnter(Assignment). Entering None publishes only the leave. Entering the tab that is
        /// already current publishes both events for that same tab.
        /// </summary>
        public void EnterTab(TabEnum tab)
        {
            if (CurrentTab != TabEnum.None)
            {
                _eventAggregator.GetEvent<TabLeftEvent>().Publish(CurrentTab);
            }
            CurrentTab = tab;
            if (CurrentTab != TabEnum.None)
            {
                _eventAggregator.GetEvent<TabEnterEvent>().Publish(CurrentTab);
            }
        }

        void OnCourseLeftEvent(CourseViewModel course)
        {
            // Resetting to None stops the next EnterTab from publishing a second leave for a tab
            // already reported as left.
            if (CurrentTab != TabEnum.None)
            {
                _eventAggregator.GetEvent<TabLeftEvent>().Publish(CurrentTab);
                CurrentTab = TabEnum.None;
            }
        }

        //彈跳訊息
        public string LastMessage { get { return _lastMessage; } set { _lastMessage = value; RaisePropertyChanged(() => LastMessage); } }
        public bool LastMessageIsOpen { get { return _lastMessageIsOpen; } set { _lastMessageIsOpen = value; RaisePropertyChanged(() => LastMessageIsOpen); } }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Rules are checked on every arrival, so tabs come and go as the user or course
            // changes. The region may not exist yet on first navigation, so its presence is
            // checked before indexing, here and below.
            if (_regionManager.Regions.ContainsRegionWithName(RegionNames.CourseMainPageTabContentRegion))
            {
                foreach (var tabItem in TabLists)
                {
                    ReuniteViews(tabItem);
                }
            }

            // The default panel is activated only if its rules kept it in the region.
            if (_regionManager.Regions.ContainsRegionWithName(RegionNames.CourseMainPageTabContentRegion) && _regionManager.Regions[RegionNames.CourseMainPageTabContentRegion].Views.Contains(DefaultPanel))
            {
                _regionManager.Regions[RegionNames.CourseMainPageTabContentRegion].Activate(DefaultPanel);
            }

            // A link is shown only when every rule returns true. A link with an empty Rules list
            // is always shown, because All is true on an empty sequence.
            OnShowingLinks = new ObservableCollection<ICourseLinkViewModel>(CourseLinks.FindAll(lk => lk.Rules.All(rl => rl.Invoke())));
            RaisePropertyChanged(() => OnShowingLinks);
        }

        /// <summary>
        /// The region is indexed without a check, so callers must make sure
        /// CourseMainPageTabContentRegion exists. A panel whose rules all pass is added if it is
        /// absent, and a panel with any failing rule is removed if it is present. In the other two
        /// cases nothing changes.
        /// </summary>
        public void ReuniteViews(ICourseMainPageTabItemView contentPanel)
        {
            if (contentPanel.Rules.All(func => func.Invoke()) && !_regionManager.Regions[RegionNames.CourseMainPageTabContentRegion].Views.Contains(contentPanel))
            {
                _regionManager.Regions[RegionNames.CourseMainPageTabContentRegion].Add(contentPanel);
            }
            else
            {
                // The rules are invoked a second time here, so their results are read again rather
                // than reused.
                if (contentPanel.Rules.Any(func => !func.Invoke()) && _regionManager.Regions[RegionNames.CourseMainPageTabContentRegion].Views.Contains(contentPanel))
                {
                    _regionManager.Regions[RegionNames.CourseMainPageTabContentRegion].Remove(contentPanel);
                }
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets the region reuse this instance for every navigation request
            // instead of creating a new one.
            return true;
        }

        /// <summary>
        /// Nothing is done on leaving. Clearing the tab is left to OnCourseLeftEvent.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
