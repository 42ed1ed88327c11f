/*
 * Shows the signed-in user's courses for the current term, grouped by the user's role in each
 * course and limited to one selected domain (reign). A load starts from LoadedCommand or a term
 * change in the course-center business service. GetTermCourses fetches and filters the courses,
 * rebuilds MyAllCourses and ShowingReigns, picks CurrentReign, then calls ReGroup. A reign change
 * in the login service runs only ReGroup, which regroups the courses already loaded without
 * fetching again. Login and logout only empty the grouped list, and the current reign and term are
 * held by the injected services rather than here.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Client.CourseCenter.Interface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Model;
using CommonServiceLocator;
using Model.WebApi;
using Client.Infrastructure.ServiceInterface;


namespace Client.CourseCenter.Panel
{
    public class MyCoursesPanelViewModel : NotificationObject, ITabItemViewModel,IBusy
    {
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly IMyCoursesRule _myCoursesRule;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private bool _isBusy;
        private ObservableCollection<ReignViewModel> _showingReigns;
        /// <summary>
        /// Guards GetTermCourses against overlapping loads: a call made while this is true returns
        /// at once and is not queued, so a term change during a load does not start a second load.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        /// <summary>
        /// Holds every course of the last loaded term that passed the rule filter, across all
        /// reigns; ReGroup selects from it.
        /// </summary>
        public ObservableCollection<CourseViewModel> MyAllCourses
        {
            get;
            set;
        }

        public ObservableCollection<ReignViewModel> ShowingReigns
        {
            get
            {
                return _showingReigns;
            }
            set
            {
                _showingReigns = value;
                RaisePropertyChanged(() => ShowingReigns);
            }
        }

        /// <summary>
        /// Computed from ShowingReigns, so it has no change notification of its own and relies on
        /// ReGroup raising it.
        /// </summary>
        public bool IsReignComboBoxVisible
        {
            get
            {
                return ShowingReigns.Count >= 1;
            }
        }
        /// <summary>
        /// Reads and writes the value held by the login service; the setter raises no notification,
        /// so ReGroup raises it after a load.
        /// </summary>
        public ReignViewModel CurrentReign
        {
            get
            {

                return _loginBusinessService.CurrentRegin;
            }
            set
            {
                _loginBusinessService.CurrentRegin = value;
            }
        }
        /// <summary>
        /// Auto-property without notification, so bindings only see a newly assigned collection
        /// once ReGroup raises its change.
        /// </summary>
        public ObservableCollection<RoleCoursesGroupViewModel> ShowingRoleCourses
        {
            get;
            set;
        }
        public DelegateCommand LoadedCommand
        {
            get;
            set;
        }
        public ObservableCollection<TermViewModel> Terms
        {
            get
            {
                return _courseCenterBusinessService.Terms;
            }
        }
        public MyCoursesPanelViewModel(ICourseCenterWebApiService courseCenterWebApiService
            , IMyCoursesRule myCoursesRule
            , ILoginBusinessService loginBusinessService
            , ICourseCenterBusinessService courseCenterBusinessService
            )
        {
            _courseCenterWebApiService = courseCenterWebApiService;
            _myCoursesRule = myCoursesRule;
            _loginBusinessService = loginBusinessService;

            _courseCenterBusinessService = courseCenterBusinessService;
            _courseCenterBusinessService.CurrentTermChanged += new EventHandler(_courseCenterBusinessService_CurrentTermChanged);

            ShowingReigns = new ObservableCollection<ReignViewModel>();
            ShowingRoleCourses = new ObservableCollection<RoleCoursesGroupViewModel>();
            MyAllCourses = new ObservableCollection<CourseViewModel>();
            LoadedCommand = new DelegateCommand(OnLoaded);
            _loginBusinessService.UserLogOut +=new EventHandler(loginBusinessService_UserLogOut);
            _loginBusinessService.NewUserLogIn += new EventHandler(loginBusinessService_NewUserLogIn);
            _loginBusinessService.CurrentReignChanged += new EventHandler(_loginBusinessService_CurrentReignChanged);
        }

        void _loginBusinessService_CurrentReignChanged(object sender, EventArgs e)
        {
            ReGroup();
        }

        /// <summary>
        /// The assert checks the sender type only in debug builds; this handler drops the old
        /// groups and does not load any courses.
        /// </summary>
        void loginBusinessService_NewUserLogIn(object sender, EventArgs e)
        {
            System.Diagnostics.Debug.Assert(sender as UserInfoViewModel != null);

            ShowingRoleCourses.Clear();
        }

        void loginBusinessService_UserLogOut(object sender, EventArgs e)
        {
            ShowingRoleCourses.Clear();
        }

        void _courseCenterBusinessService_CurrentTermChanged(object sender, EventArgs e)
        {
            UpdateMyCourses();
        }

        void OnLoaded()
        {
            UpdateMyCourses();
        }
        public void UpdateMyCourses()
        {
            GetTermCourses(_courseCenterBusinessService.CurrentTerm);
        }

        /// <summary>
        /// Callers cannot await this async void method, so every exception is handled inside it. A
        /// null term throws at TermId and ends in the catch, and finally still clears IsBusy.
        /// </summary>
        async void GetTermCourses(TermViewModel term)
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                #region

                IEnumerable<CourseModel> myCourses = await _courseCenterWebApiService.GetMyCourses(term.TermId);
                myCourses = _myCoursesRule.FilterMyCourses(myCourses);
                // Both lists are emptied before the rebuild, so the view shows no groups until
                // ReGroup runs at the end.
                ShowingRoleCourses.Clear();
                MyAllCourses.Clear();
                foreach (CourseModel mc in myCourses)
                {
                    
                    // Each course gets a new CourseViewModel from the service locator, which is
                    // then filled from the model.
                    CourseViewModel cvm = ServiceLocator.Current.GetInstance<CourseViewModel>();
                    cvm.FillWithModel(mc);
                    MyAllCourses.Add(cvm);
                }
                // Keeps only the reigns whose ReignId appears in the current user's DomainParts,
                // in the login service's order; DomainParts {A, C} against reigns A, B, C leaves A
                // and C.
                IEnumerable<ReignViewModel> reigns = _loginBusinessService.Reigns.Where(reign => _loginBusinessService.CurrentUser.Model.DomainParts.Any(domain => domain == reign.Model.ReignId));
                ShowingReigns = new ObservableCollection<ReignViewModel>(reigns);
                // Keeps the previously selected reign when it is among the showing ones and falls
                // back to the first otherwise; with no showing reigns CurrentReign is left
                // unchanged.
                if (ShowingReigns.Any() && _loginBusinessService.SelectedReign != null)
                {
                    // Single throws if two showing reigns share the selected id, and that
                    // exception ends in the catch below.
                    if (ShowingReigns.All(regin => regin.Model.ReignId != _loginBusinessService.SelectedReign.Model.ReignId))
                        CurrentReign = ShowingReigns.First();
                    else
                        CurrentReign = ShowingReigns.Single(regin => regin.Model.ReignId == _loginBusinessService.SelectedReign.Model.ReignId);
                }
                // With no earlier selection, the first showing reign becomes current.
                if (ShowingReigns.Any() && _loginBusinessService.SelectedReign == null)
                {
                    CurrentReign = ShowingReigns.First();
                }
                #endregion

                // Runs after the reign is chosen because ReGroup filters by the current reign.
                ReGroup();
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取课堂列表时发生错误");
                // Writes the exception message to the log file after reporting a fixed error text
                // to the user.
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<MasterDepartmentCoursesPanelViewModel.GetTermCourses>__________" + ex.Message.ToString());
            }

            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the grouped list from MyAllCourses without fetching. Courses whose ProviderDomain
        /// equals the current reign's ReignId are grouped by UserRole, with one group per role; for
        /// example, three local courses where two share a role give two groups holding two courses
        /// and one.
        /// </summary>
        public void ReGroup()
        {
            var localCourses = MyAllCourses.Where(course => course.Model.ProviderDomain == _loginBusinessService.CurrentRegin.Model.ReignId);
            var groups = localCourses.GroupBy(course => course.Model.UserRole).ToList();
            int count = groups.Count();
            List<RoleCoursesGroupViewModel> roleCoursesGroup = new List<RoleCoursesGroupViewModel>();
            // Visits the groups from last to first; the sort below decides their final order.
            for (int i = count - 1; i >= 0; i--)
            {
                IGrouping<UserSakaiRoleEnum, CourseViewModel> group = groups[i];
                    var rcgvm = new RoleCoursesGroupViewModel()
                    {
                        Role = group.Key
                    };
                    foreach (CourseViewModel gcvm in group)
                    {
                        rcgvm.Courses.Add(gcvm);
                    }
                    roleCoursesGroup.Add(rcgvm);
            }
            //如果是系统管理员，添加 Provisioned 但没有数据的项
            if (_loginBusinessService.CurrentUser.UserCasRole == UserCasRoleEnum.SystemAdmin)
            {
                if (roleCoursesGroup.All(mrc => mrc.Role != UserSakaiRoleEnum.Provisioned))
                {
                    roleCoursesGroup.Add(new RoleCoursesGroupViewModel()
                    {
                        Role = UserSakaiRoleEnum.Provisioned
                    });
                }
            }
            // The same placeholder rule pairs teaching assistants with the DepartmentAssistant
            // group, and below it pairs app admins with the Administrator group; a placeholder
            // group holds no courses.
            if (_loginBusinessService.CurrentUser.UserCasRole == UserCasRoleEnum.TeachingAssistant)
            {
                if (roleCoursesGroup.All(mrc => mrc.Role != UserSakaiRoleEnum.DepartmentAssistant))
                {
                    roleCoursesGroup.Add(new RoleCoursesGroupViewModel()
                    {
                        Role = UserSakaiRoleEnum.DepartmentAssistant
                    });
                }
            }
            if (_loginBusinessService.CurrentUser.UserCasRole == UserCasRoleEnum.AppAdmin)
            {
                if (roleCoursesGroup.All(mrc => mrc.Role != UserSakaiRoleEnum.Administrator))
                {
                    roleCoursesGroup.Add(new RoleCoursesGroupViewModel()
                    {
                        Role = UserSakaiRoleEnum.Administrator
                    });
                }
            }
            //排序
            roleCoursesGroup.Sort(CourseGroupComparer);

            // Replaces the collection instead of refilling it, so bindings depend on the
            // notifications raised below.
            ShowingRoleCourses = new ObservableCollection<RoleCoursesGroupViewModel>(roleCoursesGroup);

            // Raised together after every regroup so the reign selector, its selection and its
            // visibility refresh along with the groups.
            RaisePropertyChanged(() => ShowingReigns);
            RaisePropertyChanged(() => CurrentReign);
            RaisePropertyChanged(() => IsReignComboBoxVisible);
            RaisePropertyChanged(() => ShowingRoleCourses);
        }

        /// <summary>
        /// Orders groups by descending numeric Role: a group whose Role casts to 3 sorts before one
        /// that casts to 1.
        /// </summary>
        int CourseGroupComparer(RoleCoursesGroupViewModel x, RoleCoursesGroupViewModel y)
        {
            if ((int)x.Role > (int)y.Role)
                return -1;
            return 1;
        }

        public string Header
        {
            get { return "我的课堂"; }
        }
        
        /// <summary>
        /// Keeps the term in the course-center business service, so this view model holds no copy
        /// of it; the setter goes through SetCurrentTerm and then notifies its own binding.
        /// </summary>
        public TermViewModel CurrentTerm
        {
            get { return _courseCenterBusinessService.CurrentTerm; }
            set { _courseCenterBusinessService.SetCurrentTerm(value); RaisePropertyChanged(() => CurrentTerm); }
        }
        public DelegateCommand SelectionChangedCommand
        {
            get;
            set;
        }
    }
}
