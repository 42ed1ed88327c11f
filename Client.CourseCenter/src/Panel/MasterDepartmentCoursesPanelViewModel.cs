/*
 * Loads the department list for the selected reign and the courses of the selected department and
 * term, and exposes both as observable collections for binding. The selection state lives in
 * shared services: the current department is read from and written to the inner business service,
 * and the current term comes from the course center business service. Change events from both
 * services trigger course reloads here. Loading the view loads only departments, and courses
 * follow from a department selection. Failures in either load are reported to the user and logged,
 * not rethrown.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Client.CourseCenter.Interface;
using Client.CourseCenter.ViewModel;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

using CommonServiceLocator;
using Model.WebApi;
using PublishLogger;
using System;


namespace Client.CourseCenter.Panel
{
    public class MasterDepartmentCoursesPanelViewModel : NotificationObject
    {
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly ICourseCenterInnerBusinessService _courseCenterInnerBusinessService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        ///     院系信息
        /// </summary>
        public DepartmentViewModel CurrentDepartment
        {
            // The getter and setter pass straight through to the inner business service, and this
            // class keeps no copy of the selected department.
            get { return _courseCenterInnerBusinessService.CurrentDepartment; }
            set { _courseCenterInnerBusinessService.SetCurrentDepartment(value); }
        }

        /// <summary>
        ///     院系列表信息
        /// </summary>
        public ObservableCollection<DepartmentViewModel> DepartmentList { get; set; }

        /// <summary>
        ///     对应院系下的课程
        /// </summary>
        public ObservableCollection<CourseViewModel> DepartmentCourses { get; set; }


        public DelegateCommand LoadedCommand { get; set; }

        public MasterDepartmentCoursesPanelViewModel(ICourseCenterWebApiService courseCenterWebApiService,
            ILoginBusinessService loginBusinessService,
            ICourseCenterInnerBusinessService courseCenterInnerBusinessService,
            ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseCenterWebApiService = courseCenterWebApiService;
            _loginBusinessService = loginBusinessService;
            _courseCenterInnerBusinessService = courseCenterInnerBusinessService;
            _courseCenterBusinessService = courseCenterBusinessService;
            DepartmentList = new ObservableCollection<DepartmentViewModel>();
            DepartmentCourses = new ObservableCollection<CourseViewModel>();

            // The panel executes this from its Loaded handler, so it can run again each time the
            // tab reloads. UpdateDepartments ignores calls made while a load is still pending.
            LoadedCommand = new DelegateCommand(OnLoaded);

            _courseCenterInnerBusinessService.CurrentDepartmentChanged +=
                CourseCenterInnerBusinessServiceOnCurrentDepartmentChanged;
            _courseCenterBusinessService.CurrentTermChanged += CourseCenterBusinessServiceOnCurrentTermChanged;
        }

        private async void CourseCenterBusinessServiceOnCurrentTermChanged(object sender, EventArgs eventArgs)
        {
            // With no department selected there is nothing to query, so a term change leaves the
            // course list as it is.
            if (CurrentDepartment != null)
                await UpdateDepartmentCourses();
        }

        private async void CourseCenterInnerBusinessServiceOnCurrentDepartmentChanged(object sender, EventArgs e)
        {
            // The list is cleared before the reload so the previous department's courses disappear
            // at once, and it stays empty when the selection becomes null.
            DepartmentCourses.Clear();
            if (CurrentDepartment != null)
                await UpdateDepartmentCourses();
        }

        /// <summary>
        /// Set while the department load is in flight; the course load never checks it.
        /// </summary>
        private bool _locked;
        public async Task UpdateDepartmentCourses()
        {
            // Every call loads, even while another load runs; a load whose department or term is
            // no longer the selected one drops its result.
            var department = CurrentDepartment;
            var term = _courseCenterBusinessService.CurrentTerm;
            try
            {
                var reighoId = this._loginBusinessService.CurrentRegin.Model.ReignId;
                var departmentCourses = await _courseCenterWebApiService.GetDepartmentCourses(reighoId, term.TermId,
                    department.Model.Code);
                // Example: a load for department A is pending when B is selected. B's handler
                // clears the list and starts its own load, and when A's reply arrives this check
                // fails, so only B's courses are shown.
                if (department != CurrentDepartment || term != _courseCenterBusinessService.CurrentTerm) return;
                // Because the list is cleared only after the reply arrives, a term reload keeps
                // the old courses visible until the new ones come in.
                DepartmentCourses.Clear();
                foreach (var courseModel in departmentCourses)
                {
                    var courseViewModel = ServiceLocator.Current.GetInstance<CourseViewModel>();
                    courseViewModel.FillWithModel(courseModel);
                    DepartmentCourses.Add(courseViewModel);
                }
            }
            catch (Exception e)
            {
                // An exception before the loop leaves the list unchanged, while one thrown during
                // the loop leaves the courses added so far.
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取部门课堂列表时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<MasterDepartmentCoursesPanelViewModel.UpdateDepartmentCourses>__________" + e.Message.ToString());
            }
        }

        private void OnLoaded()
        {
            UpdateDepartments();
        }

        public async void UpdateDepartments()
        {
            // A second call made while the first is awaiting returns at once without loading. The
            // finally block releases the flag even when the request fails.
            if (_locked) return;
            _locked = true;
            try
            {
                var departments =
                    await _courseCenterWebApiService.GetDepartments(_loginBusinessService.SelectedReign.Model.ReignId);
                // The list is replaced only after a successful reply, so a failed request keeps
                // the departments already shown.
                DepartmentList.Clear();
                foreach (var department in departments)
                {
                    var departmentViewModel = ServiceLocator.Current.GetInstance<DepartmentViewModel>();
                    departmentViewModel.FileWithModel(department);
                    DepartmentList.Add(departmentViewModel);
                }
            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取院系列表时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<MasterDepartmentCoursesPanelViewModel.UpdateDepartments>__________" + e.Message.ToString());
            }
            finally
            {
                _locked = false;
            }
        }

        public string Header
        {
            // Fixed tab title that does not depend on the selected department or term.
            get { return "课程中心"; }
        }
    }
}
