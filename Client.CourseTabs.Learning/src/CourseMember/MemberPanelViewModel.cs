/*
 * Exposes the course member service's data to the member tab. The constructor forwards the
 * service's MembersUpdated event as property changes for CourseMember and CourseClasses. It also
 * stores the concrete service in a static field, which MemberPanel and UpdateMemberOnlineStatus
 * use for paging. Leaving a course clears both collections. On tab navigation, members are fetched
 * if none are cached, and then the page labels and online status are refreshed.
 */
using Client.CourseTabs.Member;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Model.Behavior;
using Client.CourseTabs.Learning.Service;
using System.Collections.ObjectModel;
using Client.Infrastructure.GlobalEvent;
using Microsoft.Practices.Prism.Events;

namespace Client.CourseTabs.Learning.CourseMember
{
    public class MemberPanelViewModel : NotificationObject, ICourseTabItemViewModel, IBusy
    {
        private readonly ICourseMemberBusinessService _courseMemberBusinessService;
        private readonly IClientReportingService _clientReportingService;
        private bool _isBusy;
        /// <summary>
        /// Holds only the first instance constructed, because the constructor never replaces it
        /// once it is set.
        /// </summary>
        public static MemberPanelViewModel instanceMemberPanelViewModel;
        private string _pagesNum;
        public string PagesNum
        {
            get
            {
                return this._pagesNum;
            }
            set
            {
                this._pagesNum = value;
                this.RaisePropertyChanged(() => this.PagesNum);
            }
        }

        public string _currentPagesNum;
        public string CurrentPagesNum
        {
            get
            {
                return this._currentPagesNum;
            }
            set
            {
                this._currentPagesNum = value;
                this.RaisePropertyChanged(() => this.CurrentPagesNum);
            }
        }

        static MemberPanelViewModel()
        {
        }

        public MemberPanelViewModel(ICourseMemberBusinessService courseMemberBusinessService,
            IClientReportingService clientReportingService, IEventAggregator eventAggregator)
        {
            this._courseMemberBusinessService = courseMemberBusinessService;
            this._clientReportingService = clientReportingService;

            this._courseMemberBusinessService.MembersUpdated += this._courseMemberBusinessService_MembersUpdated;
            // The cast throws InvalidCastException if any other ICourseMemberBusinessService
            // implementation is injected. Each new view model overwrites this static field with
            // its own service.
            CourseMemberBusinessService.courseMemberBusinessServiceInstance = ((CourseMemberBusinessService)courseMemberBusinessService);
            if (instanceMemberPanelViewModel == null)
                instanceMemberPanelViewModel = this;
            // Subscribes to CourseLeftEvent so that member data from a course that has been left
            // is not shown for the next one.
            eventAggregator.GetEvent<CourseLeftEvent>().Subscribe(this.CourseCenterBusinessServiceCourseLeft);
        }
        #region properties

        public string Header
        {
            get
            {
                // Tab header text ("Members").
                return "成员";
            }
        }

        public TabEnum Tab
        {
            get
            {
                return TabEnum.Member;
            }
        }

        public CourseMemberContainer CourseMember
        {
            get
            {
                // Returns whatever container the service currently holds, which is why
                // MembersUpdated re-raises this property instead of caching it.
                return this._courseMemberBusinessService.CourseMemberContainer;
            }
        }

        public ObservableCollection<CourseClassViewModel> CourseClasses
        {
            get
            {
                return this._courseMemberBusinessService.CourseClasses;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Because the method is async void, OnTabNavigated returns at the first await. The labels
        /// and the online-status update run only after any fetch completes.
        /// </summary>
        async void UpdateMemberOnlineStatus()
        {
                // Members are fetched only when the cached student list is null or empty. A
                // non-empty list skips the fetch and goes straight to the refresh.
                if (CourseMemberBusinessService.courseMemberBusinessServiceInstance.studentsTemp == null)
                {
                    await CourseMemberBusinessService.courseMemberBusinessServiceInstance.GetCourseMembers();
                    
                }
                else if (CourseMemberBusinessService.courseMemberBusinessServiceInstance.studentsTemp.Count == 0)
                {
                    await CourseMemberBusinessService.courseMemberBusinessServiceInstance.GetCourseMembers();
                }
            // Converts the 0-based stored page values to 1-based text, matching SetText in
            // MemberPanel.
            this.PagesNum = ((CourseMemberBusinessService.pageNum + 1)).ToString();
            this.CurrentPagesNum = ((CourseMemberBusinessService.currentPage) + 1).ToString();
            this._courseMemberBusinessService.UpdateMemberOnlineStatus();
        }
        private void CourseCenterBusinessServiceCourseLeft(CourseViewModel course)
        {
            // Clears the collections in place, so bindings that hold these objects see them empty.
            this.CourseMember.Clear();
            this.CourseClasses.Clear();
            
        }
        public void OnTabNavigated()
        {
            this.UpdateMemberOnlineStatus();
        }

        /// <summary>
        /// Raises both notifications so that bindings re-read the getters and pick up the service's
        /// updated members and classes.
        /// </summary>
        void _courseMemberBusinessService_MembersUpdated(object sender, System.EventArgs e)
        {
            this.RaisePropertyChanged(() => this.CourseMember);
            this.RaisePropertyChanged(() => this.CourseClasses);
        }
        #endregion

        #region IBusy 成员

        public bool IsBusy
        {
            get
            {
                return this._isBusy;
            }
            private set
            {
                this._isBusy = value;
                this.RaisePropertyChanged(() => this.IsBusy);
            }
        }
        #endregion
    }
}
