/*
 * Backs a tab panel that drills down from departments to curricula to courses. Executing
 * LoadedCommand fetches the department list. Changes to the selected department, curriculum or
 * term are raised as events by the shared business services, and each change starts the web API
 * load for the next level. The selections themselves live in the inner business service, so this
 * view model only reads and writes them through properties. Each level clears the levels below it
 * before reloading, and failures are reported and logged rather than thrown.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Client.Infrastructure;
using Client.Infrastructure.ViewModelInterface;
using Client.CourseCenter.Interface;
using Client.CourseCenter.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using PublishLogger;

namespace Client.CourseCenter.Panel
{
    public class DepartmentCoursesPanelViewModel : ITabItemViewModel
    {

        #region ---------- Fields ----------
        /// <summary>
        /// The inner business service holds the department and curriculum selection, and the
        /// business service holds the term.
        /// </summary>
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly IMyCoursesRule _myCoursesRule;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly ICourseCenterInnerBusinessService _courseCenterInnerBusinessService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// Set while the department load is in flight. The curricula and course loads never check
        /// it.
        /// </summary>
        private bool _locked;
        #endregion

        /// <summary>
        /// There is no backing field: reads and writes go to the shared inner business service, so
        /// every holder of that service sees the same selection.
        /// </summary>
        public DepartmentViewModel CurrentDepartment
        {
            get { return _courseCenterInnerBusinessService.CurrentDepartment; }
            set { _courseCenterInnerBusinessService.SetCurrentDepartment(value); }
        }

        public CurriculumViewModel CurrentCurriculum
        {
            get { return _courseCenterInnerBusinessService.CurrentCurriculum; }
            set { _courseCenterInnerBusinessService.SetCurrentCurriculum(value); }
        }

        /// <summary>
        /// Filled only by UpdateDepartmentCurricula and cleared whenever the department changes.
        /// </summary>
        public ObservableCollection<CurriculumViewModel> DepartmentCurricula { get; set; }

        public ObservableCollection<DepartmentViewModel> DepartmentList { get; set; }

        /// <summary>
        /// Filled only by UpdateCurriculumCourses and cleared on a department or curriculum change.
        /// </summary>
        public ObservableCollection<CourseViewModel> CurriculumCourses { get; set; }

        public DelegateCommand LoadedCommand { get; set; }

        #region ---------- Initialize ----------
        public DepartmentCoursesPanelViewModel(ICourseCenterWebApiService courseCenterWebApiService, IMyCoursesRule myCoursesRule, ILoginBusinessService loginBusinessService, ICourseCenterInnerBusinessService courseCenterInnerBusinessService, ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseCenterWebApiService = courseCenterWebApiService;
            _myCoursesRule = myCoursesRule;
            _loginBusinessService = loginBusinessService;
            _courseCenterInnerBusinessService = courseCenterInnerBusinessService;
            _courseCenterBusinessService = courseCenterBusinessService;

            DepartmentList = new ObservableCollection<DepartmentViewModel>();
            DepartmentCurricula = new ObservableCollection<CurriculumViewModel>();
            CurriculumCourses = new ObservableCollection<CourseViewModel>();

            // The constructor loads no data; the department list is fetched only when
            // LoadedCommand executes.
            LoadedCommand = new DelegateCommand(OnLoaded);
            // These handlers chain the levels: a department change loads curricula, and a
            // curriculum change loads courses.
            _courseCenterInnerBusinessService.CurrentDepartmentChanged += CourseCenterInnerBusinessServiceOnCurrentDepartmentChanged;
            _courseCenterInnerBusinessService.CurrentCurriculumChanged += CourseCenterInnerBusinessServiceOnCurrentCurriculumChanged;

            _courseCenterBusinessService.CurrentTermChanged += CourseCenterBusinessServiceOnCurrentTermChanged;
        }

        /// <summary>
        /// Reloads courses only when a curriculum is selected. The term comparison in
        /// UpdateCurriculumCourses makes a load started under the previous term drop its result.
        /// </summary>
        private async void CourseCenterBusinessServiceOnCurrentTermChanged(object sender, EventArgs eventArgs)
        {
            if (CurrentCurriculum != null)
            {
                await UpdateCurriculumCourses();
            } 
        }

        private async void CourseCenterInnerBusinessServiceOnCurrentDepartmentChanged(object sender, EventArgs e)
        {
            // Both lower levels are cleared together so the old department's courses never sit
            // beside its replacement's curricula. Nulling CurrentCurriculum also goes through the
            // shared service.
            DepartmentCurricula.Clear();
            CurriculumCourses.Clear();
            CurrentCurriculum = null;

            if (CurrentDepartment != null)
            {
                await UpdateDepartmentCurricula();
            }
        }

        private async void CourseCenterInnerBusinessServiceOnCurrentCurriculumChanged(object sender, EventArgs eventArgs)
        {
            // Cleared before the await, so the list stays empty while new courses load, and stays
            // empty if the curriculum was deselected.
            CurriculumCourses.Clear();

            if (CurrentCurriculum != null)
            {
                await UpdateCurriculumCourses();
            }
        }

        public async Task UpdateCurriculumCourses()
        {
            // Every call loads, even while another load runs; a load whose curriculum or term is
            // no longer the selected one drops its result.
            var curriculum = CurrentCurriculum;
            // Both selections are captured before the await so the check after it can compare them
            // by reference with the current ones.
            var term = _courseCenterBusinessService.CurrentTerm;

            try
            {
                // A missing reign, term or curriculum throws inside the try. It ends in the error
                // report instead of escaping to the async void handlers.
                var reignId = _loginBusinessService.SelectedReign.Model.ReignId;

                var curriculumCourses = await _courseCenterWebApiService.GetCurriculumCourses(reignId,term.TermId, curriculum.Model.CurriculumId);
                if (curriculum != CurrentCurriculum || term != _courseCenterBusinessService.CurrentTerm) return;
                // Cleared again after the await because another load for the same selection may
                // have filled the list in the meantime; without this the courses would appear
                // twice.
                CurriculumCourses.Clear();
                foreach (var course in curriculumCourses)
                {
                    // Each course view model is resolved from the service locator and then filled
                    // from its model.
                    var courseViewModel = ServiceLocator.Current.GetInstance<CourseViewModel>();
                    courseViewModel.FillWithModel(course);
                    CurriculumCourses.Add(courseViewModel);
                }
            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取课程课堂列表时发生错误");
                LogCls.WriteLog(LogCls.LogPath,"<DepartmentCoursesPanelViewModel.UpdateCurriculumCourses>__________"+e.Message.ToString());
            }
        }

        public async Task UpdateDepartmentCurricula()
        {
            try
            {
                // The department's Code, not an id, selects the curricula. A load whose department
                // is no longer the selected one drops its result.
                var department = _courseCenterInnerBusinessService.CurrentDepartment;
                // Unlike the department and course loads, this call does not pass the reign id.
                var curricula = await _courseCenterWebApiService.GetDepartmentCurricula(department.Model.Code);
                if (department != CurrentDepartment) return;
                DepartmentCurricula.Clear();
                foreach (var curriculumModel in curricula)
                {
                    // Curriculum view models are constructed directly from the model, not resolved
                    // through the service locator.
                    DepartmentCurricula.Add(new CurriculumViewModel(curriculumModel));
                }

            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取课堂列表时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<DepartmentCoursesPanelViewModel.UpdateDepartmentCurricula>__________" + e.Message.ToString());
            }

        }

        private void OnLoaded()
        {
            UpdateDepartments();
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or observe its errors. A call made
        /// while _locked is set returns at once and is not queued.
        /// </summary>
        public async void UpdateDepartments()
        {
            if (_locked) return;
            _locked = true;

            try
            {
                var data = await _courseCenterWebApiService.GetDepartments(_loginBusinessService.SelectedReign.Model.ReignId);

                // The old list stays visible until the reply arrives. There is no staleness check
                // here because the lock keeps department loads from overlapping.
                DepartmentList.Clear();
                foreach (var department in data)
                {
                    var departmentViewModel = ServiceLocator.Current.GetInstance<DepartmentViewModel>();
                    departmentViewModel.FileWithModel(department);
                    DepartmentList.Add(departmentViewModel);
                }
            }

            catch (Exception e)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取院系列表时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<DepartmentCoursesPanelViewModel.UpdateDepartments>__________" + e.Message.ToString());
            }
            finally
            {
                // Reset in finally so that a failed load does not block later calls.
                _locked = false;
            }
        }
        #endregion


        public string Header
        {
            get
            {
                 string result;
                 // Both branches assign the same string, so the title does not vary with
                 // SelectItem.theCurrentItem.
                 if(SelectItem.theCurrentItem=="0"||SelectItem.theCurrentItem=="6")
                     result = "课程中心";
                 else
                     result = "课程中心";
                return result;
            }
        }
    }
}
