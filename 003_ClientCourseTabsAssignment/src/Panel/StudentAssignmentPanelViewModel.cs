using System.Linq;
using System.Threading.Tasks;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure.Exceptions;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using Model.WebApi;
using PublishLogger;

namespace Client.CourseTabs.Assignment.Panel
{
    /// <summary>
    /// Student side of an assignment. All state lives in the shared business services, so these
    /// properties only forward to them and never cache anything.
    /// </summary>
    public class StudentAssignmentPanelViewModel : NotificationObject, INavigationAware
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly IAssigmentPanelNavigationService _assigmentPanelNavigationService;
        private readonly ICourseAssignmentBusinessService _courseAssignmentBusinessService;
        private readonly IAssignmentWebApiService _assignmentWebApiService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IAttachmentWebApiService _attachmentWebApiService;

        public DelegateCommand BackToAssignmentTeacherViewCommand { get; set; }
        public DelegateCommand BackToAssignmentListViewCommand { get; set; }  

        /// <summary>
        /// Throws if the business service has no current student assignment, so navigation here
        /// must come after one is selected.
        /// </summary>
        public AssignmentViewModel CurrentAssignment { get { return CurrentStudentAssignment.Assignment; } }

        public StudentAssignmentViewModel CurrentStudentAssignment { get { return _courseAssignmentBusinessService.CurrentStudentAssignment; } }

        public CourseViewModel CurrentCourse { get { return _courseCenterBusinessService.CurrentCourse; } }

        public StudentAssignmentPanelViewModel(ICourseCenterBusinessService courseCenterBusinessService, IExceptionCollectingService exceptionCollectingService, IAssigmentPanelNavigationService assigmentPanelNavigationService, ICourseAssignmentBusinessService courseAssignmentBusinessService, IAssignmentWebApiService assignmentWebApiService, IEventAggregator eventAggregator, IAttachmentWebApiService attachmentWebApiService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _exceptionCollectingService = exceptionCollectingService;
            _assigmentPanelNavigationService = assigmentPanelNavigationService;
            _courseAssignmentBusinessService = courseAssignmentBusinessService;
            _assignmentWebApiService = assignmentWebApiService;
            _eventAggregator = eventAggregator;
            _attachmentWebApiService = attachmentWebApiService;

            BackToAssignmentTeacherViewCommand = new DelegateCommand(BackToAssignmentTeacherView);
            BackToAssignmentListViewCommand = new DelegateCommand(BackToAssignmentListView);

            // The course can change while this panel stays alive, so the event only re-raises
            // CurrentCourse for the bindings.
            _eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseCenterBusinessServiceCourseEntered);
        }

        /// <summary>
        /// Both checks run independently. A role matching both flags would navigate twice, and a
        /// role matching neither leaves the view unchanged.
        /// </summary>
        public void BackToAssignmentTeacherView()
        {
            if (_courseCenterBusinessService.CurrentCourse.IsAboveAssistant)
            {
                _assigmentPanelNavigationService.GoToAssignmentTeacherPanel();
            }
            if (_courseCenterBusinessService.CurrentCourse.IsBelowStudent)
            {
                _assigmentPanelNavigationService.GoToAssignmentListPanel();
            }
        }

        private void BackToAssignmentListView()
        {
            _assigmentPanelNavigationService.GoToAssignmentListPanel();
        }

        private void CourseCenterBusinessServiceCourseEntered(CourseViewModel course)
        {
            RaisePropertyChanged(() => CurrentCourse);
        }

        /// <summary>
        /// Async void, so Prism does not wait for it. An exception after the await is not observed
        /// by the navigation call, and the bindings refresh only once the loads finish.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Details load first, because the submission check below reads state from the same
            // current student assignment.
            await FillWithAssigmnetDetail();

            // A student's first submission is not yet in his list item: its state and submit id
            // are read again from the course's assignments, so a second submission resubmits.
            if (CurrentCourse.IsStudent && CurrentStudentAssignment.Status == SubmitionStatusEnum.UnSubmit)
            {
                CurrentAssignment.FillWithModel((await _courseAssignmentBusinessService.GetAssignments()).First(a => a.Id == CurrentAssignment.Model.Id));
                CurrentStudentAssignment.FillWithAssignment(CurrentAssignment);
            }

            // Only a handed-in assignment has a SubmitionModel with an Id to request details for.
            if (CurrentStudentAssignment.Status != SubmitionStatusEnum.UnSubmit)
            {
                var submitid = CurrentStudentAssignment.SubmitionModel.Id;
                await FillCurrentStudentAssignmentWithSubmitionInfo(submitid);
            }

            RaisePropertyChanged(() => CurrentStudentAssignment);
        }

        /// <summary>
        /// Always true, so Prism reuses one instance and every visit reloads through OnNavigatedTo.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// Loads submission details, then sorts each attachment into submitted files or feedback
        /// files by its flag.
        /// </summary>
        private async Task FillCurrentStudentAssignmentWithSubmitionInfo(string submitid)
        {
            StudentAssignmentSubmitionDetailModel resultModel = await _assignmentWebApiService.GetSubmitionDetail(submitid);
            CurrentStudentAssignment.FillWithSubmitionDetailModel(resultModel);

            //重置作业提交文件中
            CurrentStudentAssignment.SubmitedAttachmentFiles.Clear();
            CurrentStudentAssignment.FeedBackAttachmentFiles.Clear();
            foreach (AttachIdModel attachIdModel in CurrentStudentAssignment.SubmitionDetailModel.AttachIds)
            {
                // A failed file stops only that entry. It is collected and logged, and the loop
                // moves on, so the lists can end up partial.
                try
                {
                    FileModel fileModel = await _attachmentWebApiService.GetAttachmentFileById(attachIdModel.Id);
                    // A new instance is resolved per file so that each list entry has its own view
                    // model.
                    var assignmentSubmitionAttachmentFileViewModel = ServiceLocator.Current.GetInstance<AssignmentSubmitionAttachmentFileViewModel>();
                    assignmentSubmitionAttachmentFileViewModel.FillWithModel(fileModel);
                    //标志
                    if (attachIdModel.Flag == "1")
                    {
                        CurrentStudentAssignment.SubmitedAttachmentFiles.Add(assignmentSubmitionAttachmentFileViewModel);
                    }
                    // Flags other than "1" or "2" are fetched but added to neither list.
                    if (attachIdModel.Flag == "2")
                    {
                        CurrentStudentAssignment.FeedBackAttachmentFiles.Add(assignmentSubmitionAttachmentFileViewModel);
                    }

                }
                catch (System.Exception ex)
                {
                    _exceptionCollectingService.Collect(ex);
                    LogCls.WriteLog(LogCls.LogPath, "<StudentAssignmentPanelViewModel.FillCurrentStudentAssignmentWithSubmitionInfo>__________" + ex.Message.ToString());
                }
            }
        }


        /// <summary>
        /// Reloads the assignment's own attachment list from the web API for the current assignment
        /// Id.
        /// </summary>
        private async Task FillWithAssigmnetDetail()
        {
            // The list is cleared before the await, so the view shows an empty list while the
            // request is running.
            CurrentStudentAssignment.Assignment.AttachmentFiles.Clear();
            AssignmentDetailModel resultModel = await _assignmentWebApiService.GetAssigmentDetail(CurrentStudentAssignment.Assignment.Model.Id);

            //填充附件列表
            CurrentStudentAssignment.Assignment.DetailModel = resultModel;
            // The loop reads the detail model just stored, so any null AttachmentIds from the
            // server throws here, outside the per-file catch.
            foreach (AttachIdModel attachIdModel in CurrentStudentAssignment.Assignment.DetailModel.AttachmentIds)
            {
                try
                {
                    FileModel fileModel = await _attachmentWebApiService.GetAttachmentFileById(attachIdModel.Id);
                    var assignmentAttachmentFileViewModel = ServiceLocator.Current.GetInstance<AssignmentAttachmentFileViewModel>();
                    assignmentAttachmentFileViewModel.FillWithModel(fileModel);
                    CurrentStudentAssignment.Assignment.AttachmentFiles.Add(assignmentAttachmentFileViewModel);
                }
                catch (System.Exception ex)
                {
                    _exceptionCollectingService.Collect(ex);
                    LogCls.WriteLog(LogCls.LogPath, "<StudentAssignmentPanelViewModel.FillWithAssigmnetDetail>__________" + ex.Message.ToString());
                }
            }
        }

    }
}
