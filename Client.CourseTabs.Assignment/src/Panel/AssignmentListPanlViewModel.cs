/*
 * Holds the current course's assignment list for the list panel and reloads it from the assignment
 * service when the service raises AssignmentListShouldUpdate. Navigating to the panel asks the
 * service to invoke that update instead of loading directly. Each loaded AssignmentModel is
 * wrapped in an AssignmentViewModel and then in a StudentAssignmentViewModel before being added to
 * Assignments. IsBusy guards the reload so that only one runs at a time, and CurrentCourse is
 * re-announced whenever a course is entered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Model.WebApi;
using PublishLogger;
using Client.Infrastructure.GlobalEvent;
using LogCls = PublishLogger.LogCls;

namespace Client.CourseTabs.Assignment.Panel
{
    public class AssignmentListPanlViewModel : NotificationObject, INavigationAware, IBusy
    {
        private readonly ICourseAssignmentBusinessService _courseAssignmentBusinessService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IClientReportingService _clientReportingService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// Bound to the view. It is cleared and refilled on each reload, never replaced.
        /// </summary>
        public ObservableCollection<StudentAssignmentViewModel> Assignments { get; set; }
        private bool _isBusy;

        public bool IsBusy
        {
            get { return _isBusy; }
            private set
            {
                _isBusy = value;
                RaisePropertyChanged(() => IsBusy);
            }
        }

        public DelegateCommand NewAssignmentCommand { get; set; }


        public CourseViewModel CurrentCourse { 
            get { return _courseCenterBusinessService.CurrentCourse;} 
        }

        public AssignmentListPanlViewModel(
            ICourseAssignmentBusinessService courseAssignmentBusinessService, 
            IEventAggregator eventAggregator, 
            IClientReportingService clientReportingService,
            ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseAssignmentBusinessService = courseAssignmentBusinessService;
            _eventAggregator = eventAggregator;
            _clientReportingService = clientReportingService;
            _courseCenterBusinessService = courseCenterBusinessService;

            NewAssignmentCommand = new DelegateCommand(CreateAssignment);

            // CurrentCourse has no backing field, so this subscription is what tells bindings to
            // read it again.
            _eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseCenterBusinessServiceCourseEntered);

            _courseAssignmentBusinessService.AssignmentListShouldUpdate += CourseAssignmentBusinessServiceCourseAssignmentListShouldUpdate;

            Assignments = new ObservableCollection<StudentAssignmentViewModel>();
        }

        void CourseAssignmentBusinessServiceCourseAssignmentListShouldUpdate(object sender, EventArgs e)
        {

            UpdateCourseAssignments();
        }

        void CourseCenterBusinessServiceCourseEntered(CourseViewModel course)
        {
            RaisePropertyChanged(() => CurrentCourse);
        }

        private void CreateAssignment()
        {
            // Users not above assistant level are ignored without any message; the service does
            // the actual creation.
            if(CurrentCourse.IsAboveAssistant == false)
            {
                return;
            }

            _courseAssignmentBusinessService.CreateAssignment();
        }

        public async void UpdateCourseAssignments()
        {    
            // A call that arrives while a load is running returns at once and is not queued, so an
            // update signal during a load is dropped.
            if (IsBusy) { return; }

            try
            {
                IsBusy = true;

                // Clearing before the await empties the view while loading; clearing again after
                // it drops anything added in the meantime, and InjectAssignments clears once more.
                Assignments.Clear();

                var assList = await _courseAssignmentBusinessService.GetAssignments();
                Assignments.Clear();
                InjectAssignments(assList);
            }
            catch (Exception e)
            {
                // On failure the user gets a report and the exception message is logged; the list
                // stays empty and IsBusy is reset in finally.
                _clientReportingService.ReportError("获取课堂作业时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<AssignmentListPanlViewModel.UpdateCourseAssignments>__________" + e.Message.ToString());
            }
            finally
            {
                IsBusy = false;
            }
        }


        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Nothing loads here; UpdateCourseAssignments runs when the service raises
            // AssignmentListShouldUpdate.
            _courseAssignmentBusinessService.InvokeUpdateAssignmentsEvent();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this one instance for every navigation to the panel.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            
        }

        private void InjectAssignments(IEnumerable<AssignmentModel> assignmentlist)
        {
            Assignments.Clear();

            foreach (var ass in assignmentlist)
            {
                // Both wrappers are resolved from the container for each item, so each row gets
                // its own instances.
                var assViewModel = ServiceLocator.Current.GetInstance<AssignmentViewModel>();
                assViewModel.FillWithModel(ass);
                var studentAss = ServiceLocator.Current.GetInstance<StudentAssignmentViewModel>();
                studentAss.FillWithAssignment(assViewModel);
                Assignments.Add(studentAss);
            }
        }

       
    }
}
