namespace Client.CourseCenter
{
    using Client.CourseCenter.Panel;
    using Client.Infrastructure;
    using Client.Infrastructure.ServiceInterface;
    using Client.Infrastructure.ViewModel;
    using Interface;
    using Microsoft.Practices.Prism.Commands;
    using Model;
    using PublishLogger;
    using System;
    using System.Windows;

    /// <summary>
    /// Class CourseDetailPageMessageBoxViewModel.
    /// </summary>
    public class CourseDetailPageMessageBoxViewModel : DialogViewModelBase
    {
        /// <summary>
        /// The _course center business service
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// The _course center web API service
        /// </summary>
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;

        /// <summary>
        /// The _client reporting service
        /// </summary>
        private readonly IClientReportingService _clientReportingService;

        /// <summary>
        /// The _course center panel viewmodel
        /// </summary>
        private readonly CourseCenterPanelViewModel _courseCenterPanelViewModel;

        /// <summary>
        /// The _login business service
        /// </summary>
        private readonly ILoginBusinessService _loginBusinessService;

        /// <summary>
        /// The _metro message box service
        /// </summary>
        private readonly IMetroMessageBoxService _metroMessageBoxService;

        /// <summary>
        /// The _my courses panel viewmodel
        /// </summary>
        private readonly MyCoursesPanelViewModel _myCoursesPanelViewModel;

        /// <summary>
        /// The _navigation service
        /// </summary>
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The _detailed course
        /// </summary>
        private CourseViewModel _detailedCourse;

        //管理员加入按钮权限
        /// <summary>
        /// Gets the manager join visibility.
        /// </summary>
        /// <value>The manager join visibility.</value>
        public Visibility ManagerJoinVisibility
        {
            get
            {
                // Only a user whose CAS role is UR_ADMIN sees the administrator join button; the
                // course's own role plays no part.
                return this._loginBusinessService.CurrentUser.UserCasRole != UserCasRoleEnum.UR_ADMIN ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        //加入按钮权限
        /// <summary>
        /// Gets the join visibility.
        /// </summary>
        /// <value>The join visibility.</value>
        public Visibility JoinVisibility
        {
            get
            {
                // Join is shown only when the user's role in this course is COURSE_INVISIABLE, and
                // Enter is shown in exactly the opposite case, so at most one of the two is ever
                // visible.
                return this.DetailedCourse.Role != UserSakaiRoleEnum.COURSE_INVISIABLE ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        //离开按钮权限
        /// <summary>
        /// Gets the exit visibility.
        /// </summary>
        /// <value>The exit visibility.</value>
        public Visibility ExitVisibility
        {
            get
            {
                // Exit is visible when the user is UR_ADMIN or holds OWNER_STUDENT in this course;
                // it is collapsed only when both tests fail.
                return this._loginBusinessService.CurrentUser.UserCasRole != UserCasRoleEnum.UR_ADMIN &&
                       this.DetailedCourse.Role != UserSakaiRoleEnum.OWNER_STUDENT
                           ? Visibility.Collapsed
                           : Visibility.Visible;
            }
        }

        //进入按钮权限
        /// <summary>
        /// Gets the enter visibility.
        /// </summary>
        /// <value>The enter visibility.</value>
        public Visibility EnterVisibility
        {
            get
            {
                // Enter is shown for every role except COURSE_INVISIABLE.
                return this.DetailedCourse.Role != UserSakaiRoleEnum.COURSE_INVISIABLE
                           ? Visibility.Visible
                           : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets or sets the detailed course.
        /// </summary>
        /// <value>The detailed course.</value>
        public CourseViewModel DetailedCourse
        {
            get
            {
                return this._detailedCourse;
            }
            set
            {
                // Equals compares by value where CourseViewModel overrides Equals, else by
                // reference; assigning an equal course raises no change notifications, so the
                // button visibilities stay as they were.
                if (Equals(value, this._detailedCourse))
                {
                    return;
                }
                this._detailedCourse = value;
                this.RaisePropertyChanged(() => this.DetailedCourse);
                // Join, Exit and Enter visibility all read DetailedCourse.Role, so each must be
                // re-raised whenever the course changes. ManagerJoinVisibility depends only on the
                // current user's role and is not re-raised here.
                this.RaisePropertyChanged(() => this.JoinVisibility);
                this.RaisePropertyChanged(() => this.ExitVisibility);
                this.RaisePropertyChanged(() => this.EnterVisibility);
            }
        }

        /// <summary>
        /// Gets the manager join command.
        /// </summary>
        /// <value>The manager join command.</value>
        public DelegateCommand ManagerJoinCommand { get; private set; }

        /// <summary>
        /// Gets the join command.
        /// </summary>
        /// <value>The join command.</value>
        public DelegateCommand JoinCommand { get; private set; }

        /// <summary>
        /// Gets the enter command.
        /// </summary>
        /// <value>The enter command.</value>
        public DelegateCommand EnterCommand { get; private set; }

        /// <summary>
        /// Gets the exit command.
        /// </summary>
        /// <value>The exit command.</value>
        public DelegateCommand ExitCommand { get; private set; }


        /// <summary>
        /// Initializes a new instance of the <see cref="CourseDetailPageMessageBoxViewModel" /> class.
        /// </summary>
        /// <param name="courseCenterWebApiService">The course center web API service.</param>
        /// <param name="clientReportingService">The client reporting service.</param>
        /// <param name="metroMessageBoxService">The metro message box service.</param>
        /// <param name="navigationService">The navigation service.</param>
        /// <param name="courseCenterBusinessService">The course center business service.</param>
        /// <param name="loginBusinessService">The login business service.</param>
        /// <param name="courseCenterPanelViewModel">The course center panel view model.</param>
        /// <param name="myCoursesPanelViewModel">The my courses panel view model.</param>
        public CourseDetailPageMessageBoxViewModel(ICourseCenterWebApiService courseCenterWebApiService,
                                                    IClientReportingService clientReportingService,
                                                    IMetroMessageBoxService metroMessageBoxService,
                                                    INavigationService navigationService,
                                                    ICourseCenterBusinessService courseCenterBusinessService,
                                                    ILoginBusinessService loginBusinessService,
                                                    CourseCenterPanelViewModel courseCenterPanelViewModel,
                                                    MyCoursesPanelViewModel myCoursesPanelViewModel)
        {
            this._courseCenterWebApiService = courseCenterWebApiService;
            this._clientReportingService = clientReportingService;
            this._metroMessageBoxService = metroMessageBoxService;
            this._navigationService = navigationService;
            this._courseCenterBusinessService = courseCenterBusinessService;
            this._loginBusinessService = loginBusinessService;
            this._courseCenterPanelViewModel = courseCenterPanelViewModel;
            this._myCoursesPanelViewModel = myCoursesPanelViewModel;

            // Each command is created without a CanExecute delegate, so it is always executable;
            // which actions are offered rests only on the button visibilities.
            this.JoinCommand = new DelegateCommand(this.JoinCourse);

            this.ManagerJoinCommand = new DelegateCommand(this.ManagerJoinCourse);

            this.ExitCommand = new DelegateCommand(this.ExitCourse);

            this.EnterCommand = new DelegateCommand(this.EnterCourse);
        }

        //退出课堂
        /// <summary>
        /// Exits the course.
        /// </summary>
        private async void ExitCourse()
        {
            // Because the method is async void, any exception that escapes would not be observed
            // by the command, so everything after the await is kept inside this try.
            try
            {
                // The dialog is hidden before the web call, so it is already closed if the call
                // fails and only the error report is seen.
                await this.HideDialog();

                // The course list is refreshed only after the server call completes; if the call
                // throws, neither the refresh nor the navigation runs.
                await this._courseCenterWebApiService.ExitCourse(this.DetailedCourse.Model.Id);

                //更新我的课堂
                this._myCoursesPanelViewModel.UpdateMyCourses();

                //返回课堂中心
                this._courseCenterPanelViewModel.GotoMyCourses();
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, so the stack trace is not kept.
                this._clientReportingService.ReportError("退出课堂时发生了错误");
                LogCls.WriteLog(LogCls.LogPath,
                                String.Concat("Client.CourseCenter.CourseDetailPageMessageBoxViewModel.ExitCourse__________",
                                              ex.Message));
            }
        }

        //加入课堂
        /// <summary>
        /// Joins the course.
        /// </summary>
        private async void JoinCourse()
        {
            try
            {
                // The join steps run in the same order as in ExitCourse: hide the dialog, call the
                // server, refresh My Courses, then navigate.
                await this.HideDialog();

                // If this call throws, the catch block reports and logs the error, and the user
                // stays wherever the hidden dialog left them.
                await this._courseCenterWebApiService.JoinCourse(this.DetailedCourse.Model.Id);

                this._myCoursesPanelViewModel.UpdateMyCourses();

                //返回课堂中心
                this._courseCenterPanelViewModel.GotoMyCourses();
            }
            catch (Exception ex)
            {
                this._clientReportingService.ReportError("加入课堂时发生了错误");
                LogCls.WriteLog(LogCls.LogPath,
                                String.Concat("Client.CourseCenter.CourseDetailPageMessageBoxViewModel.JoinCourse__________",
                                              ex.Message));
            }
        }


        //管理员加入课堂
        /// <summary>
        /// Managers the join course.
        /// </summary>
        private async void ManagerJoinCourse()
        {
            try
            {
                // ManagerJoinCommand is bound for any user, but its button is visible only to
                // UR_ADMIN users.
                await this.HideDialog();

                // The failure path is the same as for JoinCourse, differing only in the message
                // and the log prefix.
                await this._courseCenterWebApiService.ManagerJoinCourse(this.DetailedCourse.Model.Id);

                this._myCoursesPanelViewModel.UpdateMyCourses();

                //返回课堂中心
                this._courseCenterPanelViewModel.GotoMyCourses();
            }
            catch (Exception ex)
            {
                this._clientReportingService.ReportError("管理员加入课堂时发生了错误");
                LogCls.WriteLog(LogCls.LogPath,
                                String.Concat("Client.CourseCenter.CourseDetailPageMessageBoxViewModel.ManagerJoinCourse__________",
                                              ex.Message));
            }
        }

        //进入课堂
        /// <summary>
        /// Enters the course.
        /// </summary>
        private async void EnterCourse()
        {
            // This method has no try/catch, so an exception from HideDialog or SetCurrentCourse
            // escapes an async void method and reaches the synchronization context.
            await this.HideDialog();

            // Unlike join and exit, entering makes no server call and does not refresh My Courses;
            // it only passes the whole CourseViewModel on as the current course.
            this._courseCenterBusinessService.SetCurrentCourse(this.DetailedCourse);
        }
    }
}
