/*
 * Drives the teacher's view of one assignment. The current course's students are grouped by class
 * code into class items, each holding one StudentAssignmentViewModel per student. The grouping is
 * rebuilt whenever the member service raises StudentsUpdated. Each navigation to the panel first
 * resets every student's status and fills each student with the current assignment. It then merges
 * the server's submission statuses into each class. The current course and assignment are read
 * from the business services on each access, not stored here, and a command leads back to the
 * assignment list panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Model.WebApi;
using PublishLogger;

namespace Client.CourseTabs.Assignment.Panel
{
    #region 【类 微课任务单面板视图模型】

    public class AssignmentTeacherPanelViewModel : NotificationObject, INavigationAware
    {
        #region 【只读变量】

        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IAssigmentPanelNavigationService _assigmentPanelNavigationService;
        private readonly IAssignmentWebApiService _assignmentWebApiService;
        /// <summary>
        /// Supplies studentsTemp and the StudentsUpdated event that rebuilds
        /// CourseAssignmentClasses.
        /// </summary>
        private readonly ICourseMemberBusinessService _courseMemberBusinessService;
        /// <summary>
        /// Holds the assignment that CurrentAssignment returns and that each navigation fills
        /// students with.
        /// </summary>
        private readonly ICourseAssignmentBusinessService _courseAssignmentBusinessService;

        #endregion

        #region 【私有变量】

        /// <summary>
        /// Index of the selected class item, set to 0 when a non-empty student list is regrouped.
        /// </summary>
        private int _selectedIndex;

        #endregion

        #region 【属性访问器】

        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        /// <summary>
        /// Rebuilt in place by the StudentsUpdated handler, so bound views keep the same collection
        /// instance.
        /// </summary>
        public ObservableCollection<ClassAssignmentItemViewModel> CourseAssignmentClasses { get; set; }

        public AssignmentViewModel CurrentAssignment
        {
            get { return _courseAssignmentBusinessService.CurrentAssigment; }
        }

        public DelegateCommand BackToAssignmentListViewCommand { get; set; }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // No equality check, so every assignment raises a change notification, even with
                // an unchanged value.
                _selectedIndex = value;
                RaisePropertyChanged(() => SelectedIndex);
            }
        }

        #endregion

        #region 构造函数

        public AssignmentTeacherPanelViewModel(ICourseCenterBusinessService courseCenterBusinessService,
            IAssigmentPanelNavigationService assigmentPanelNavigationService,
            IAssignmentWebApiService assignmentWebApiService,
            ICourseMemberBusinessService courseMemberBusinessService,
            ICourseAssignmentBusinessService courseAssignmentBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _assigmentPanelNavigationService = assigmentPanelNavigationService;
            _assignmentWebApiService = assignmentWebApiService;
            _courseMemberBusinessService = courseMemberBusinessService;
            _courseAssignmentBusinessService = courseAssignmentBusinessService;
            BackToAssignmentListViewCommand =
                new DelegateCommand(BackToAssignmentListView);
            CourseAssignmentClasses = new ObservableCollection<ClassAssignmentItemViewModel>();
            // The class grouping stays empty until the service raises StudentsUpdated after this
            // subscription.
            _courseMemberBusinessService.StudentsUpdated += _courseMemberBusinessService_StudentsUpdated;
        }

        #endregion

        #region 方法

        private void _courseMemberBusinessService_StudentsUpdated(object sender, EventArgs e)
        {
            // Old class items are dropped, so their filled statuses are gone until the next
            // navigation fills the new items.
            CourseAssignmentClasses.Clear();
            var classGroups =
                _courseMemberBusinessService.studentsTemp.GroupBy(stu => ((StudentModel) stu.Model).ClassCode);
            foreach (var students in classGroups)
            {
                // Each class item and each student item is resolved from the service locator, so
                // their setup comes from the container.
                ClassAssignmentItemViewModel cls = ServiceLocator.Current.GetInstance<ClassAssignmentItemViewModel>();
                cls.ClassCode = students.Key;
                foreach (var stu in students)
                {
                    StudentAssignmentViewModel student = ServiceLocator.Current.GetInstance<StudentAssignmentViewModel>();
                    student.Student = stu;
                    cls.Students.Add(student);
                }
                CourseAssignmentClasses.Add(cls);
            }
            // classGroups is a deferred query, so Any runs the grouping over studentsTemp again.
            // With no students, SelectedIndex keeps its old value.
            if (classGroups.Any())
            {
                SelectedIndex = 0;
            }
        }

        public void BackToAssignmentListView()
        {
            _assigmentPanelNavigationService.GoToAssignmentListPanel();
        }

        /// <summary>
        /// async void, so a failing GetSubmitedStudents call is caught, reported and logged here,
        /// and the statuses stay reset. Statuses show as reset until the server replies.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            ClearAssignmentRecord();
            foreach (var classComboxitem in CourseAssignmentClasses)
            {
                foreach (var studentCompletion in classComboxitem.Students)
                {
                    // Every student is bound to the current assignment before any server reply, so
                    // this step always completes even when the request below fails.
                    studentCompletion.FillWithAssignment(CurrentAssignment);
                }
            }
            try
            {
                // Reads CurrentAssignment.Model.Id, so a current assignment must be set before
                // this panel is navigated to.
                IEnumerable<StudentAssignmentSubmitionStatusModel> submittedStudentModels =
                    await _assignmentWebApiService.GetSubmitedStudents(CurrentAssignment.Model.Id);

                foreach (var classComboxitem in CourseAssignmentClasses)
                {
                    // Every class item receives the whole server result together with the current
                    // assignment.
                    classComboxitem.FillWithModel(submittedStudentModels, CurrentAssignment);
                }
            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取学生作业提交情况时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<AssignmentTeacherPanelViewModel.OnNavigatedTo>__________" + e.Message.ToString());
            }

            // Raised after success and after failure alike, so bindings re-read the collection in
            // both cases.
            RaisePropertyChanged(() => CourseAssignmentClasses);
        }

        private void ClearAssignmentRecord()
        {
            foreach (var calssComboxitem in CourseAssignmentClasses)
            {
                foreach (var student in calssComboxitem.Students)
                {
                    student.Status = SubmitionStatusEnum.None;
                }
            }
        }

        /// <summary>
        /// Always true, so the region reuses this existing instance on every navigation to it.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Nothing is saved or detached when leaving the panel.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        #endregion
    }

    #endregion
}
