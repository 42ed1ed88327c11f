/*
 * Drives the panel that shows one student assignment: each navigation to it loads the assignment's
 * detail and attachment files, and for a submitted assignment also the submission detail with its
 * submitted and feedback files. The current course and student assignment are not held here. They
 * are read from the course center and course assignment business services on each get, so the
 * panel shows whatever those services hold. OnNavigatedTo runs the loads in order: assignment
 * detail first, then a refresh of a student's unsubmitted item, then submission info, and it
 * raises change notice for CurrentStudentAssignment once they end. A failure of a single
 * attachment is collected and logged while the rest still load; a failure anywhere else ends the
 * sequence and is reported. The back commands go through the panel navigation service, picking the
 * target by the user's role in the current course.
 */
using System.Collections.Generic;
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
        /// Read through CurrentStudentAssignment on every get, so it follows the service's current
        /// item; if that item is null, this getter throws NullReferenceException.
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

            // Only CurrentCourse is renotified when a course is entered; CurrentStudentAssignment
            // is renotified by OnNavigatedTo instead.
            _eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(CourseCenterBusinessServiceCourseEntered);
        }

        public void BackToAssignmentTeacherView()
        {
            // The two role checks are independent: IsAboveAssistant opens the teacher panel,
            // IsBelowStudent opens the list panel, and if neither holds the command does nothing.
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
        /// Async void, so Prism does not wait for it. A failed load is reported and logged here,
        /// and the bindings refresh once the loads finish or fail.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            try
            {
                // An exception escaping this load, as opposed to one from a single attachment,
                // skips both steps below and goes straight to the catch.
                await FillWithAssigmnetDetail();

                // A student's first submission is not yet in his list item: its state and submit id
                // are read again from the course's assignments, so a second submission resubmits.
                if (CurrentCourse.IsStudent && CurrentStudentAssignment.Status == SubmitionStatusEnum.UnSubmit)
                {
                    // First throws InvalidOperationException when no returned assignment has this
                    // id; the catch below then reports it, and no submission info is loaded.
                    CurrentAssignment.FillWithModel((await _courseAssignmentBusinessService.GetAssignments()).First(a => a.Id == CurrentAssignment.Model.Id));
                    CurrentStudentAssignment.FillWithAssignment(CurrentAssignment);
                }

                // Status is checked after the refresh above, so an item the refresh has just
                // marked as submitted goes on to load its submission in this same visit.
                if (CurrentStudentAssignment.Status != SubmitionStatusEnum.UnSubmit)
                {
                    var submitid = CurrentStudentAssignment.SubmitionModel.Id;
                    await FillCurrentStudentAssignmentWithSubmitionInfo(submitid);
                }
            }
            catch (System.Exception ex)
            {
                // One general error is reported however many steps had already succeeded, and the
                // exception message is logged with the method name as its prefix.
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取作业详情时发生错误");
                LogCls.WriteLog(LogCls.LogPath, "<StudentAssignmentPanelViewModel.OnNavigatedTo>__________" + ex.Message.ToString());
            }

            RaisePropertyChanged(() => CurrentStudentAssignment);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism reuse this one instance for each navigation to the panel,
            // so OnNavigatedTo runs again on the same object on every visit.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        private async Task FillCurrentStudentAssignmentWithSubmitionInfo(string submitid)
        {
            // The files are gathered apart and put in at the end, into the work this load began
            // with, so a load still running from an earlier visit neither doubles them nor fills
            // other work.
            var studentAssignment = CurrentStudentAssignment;
            var submited = new List<AssignmentSubmitionAttachmentFileViewModel>();
            var feedBack = new List<AssignmentSubmitionAttachmentFileViewModel>();
            // If this fetch throws, the lists are not cleared and the exception propagates to
            // OnNavigatedTo's catch.
            StudentAssignmentSubmitionDetailModel resultModel = await _assignmentWebApiService.GetSubmitionDetail(submitid);
            studentAssignment.FillWithSubmitionDetailModel(resultModel);

            //重置作业提交文件中
            studentAssignment.SubmitedAttachmentFiles.Clear();
            studentAssignment.FeedBackAttachmentFiles.Clear();
            foreach (AttachIdModel attachIdModel in studentAssignment.SubmitionDetailModel.AttachIds)
            {
                // The try covers one attachment: a failing fetch drops only that file and the loop
                // goes on. For example, with three ids and the second failing, two files end up
                // shown.
                try
                {
                    FileModel fileModel = await _attachmentWebApiService.GetAttachmentFileById(attachIdModel.Id);
                    var assignmentSubmitionAttachmentFileViewModel = ServiceLocator.Current.GetInstance<AssignmentSubmitionAttachmentFileViewModel>();
                    assignmentSubmitionAttachmentFileViewModel.FillWithModel(fileModel);
                    //标志
                    if (attachIdModel.Flag == "1")
                    {
                        // Flag "1" puts the file among the submitted files and flag "2" among the
                        // feedback files; a file with any other flag is fetched but kept in
                        // neither list.
                        submited.Add(assignmentSubmitionAttachmentFileViewModel);
                    }
                    if (attachIdModel.Flag == "2")
                    {
                        feedBack.Add(assignmentSubmitionAttachmentFileViewModel);
                    }

                }
                catch (System.Exception ex)
                {
                    _exceptionCollectingService.Collect(ex);
                    LogCls.WriteLog(LogCls.LogPath, "<StudentAssignmentPanelViewModel.FillCurrentStudentAssignmentWithSubmitionInfo>__________" + ex.Message.ToString());
                }
            }
            // Cleared again just before filling, so files that another load put in during the
            // awaits are replaced rather than joined.
            studentAssignment.SubmitedAttachmentFiles.Clear();
            submited.ForEach(studentAssignment.SubmitedAttachmentFiles.Add);
            studentAssignment.FeedBackAttachmentFiles.Clear();
            feedBack.ForEach(studentAssignment.FeedBackAttachmentFiles.Add);
        }


        private async Task FillWithAssigmnetDetail()
        {
            // The list is cleared before the await, so the view shows an empty list while the
            // request is running. The files are gathered apart and put in at the end, into the
            // assignment this load began with, so a load still running from an earlier visit
            // neither doubles them nor fills another assignment.
            var assignment = CurrentStudentAssignment.Assignment;
            var files = new List<AssignmentAttachmentFileViewModel>();
            assignment.AttachmentFiles.Clear();
            // If this request throws, the attachment list stays empty and the exception reaches
            // OnNavigatedTo's catch.
            AssignmentDetailModel resultModel = await _assignmentWebApiService.GetAssigmentDetail(assignment.Model.Id);

            //填充附件列表
            assignment.DetailModel = resultModel;
            foreach (AttachIdModel attachIdModel in assignment.DetailModel.AttachmentIds)
            {
                try
                {
                    FileModel fileModel = await _attachmentWebApiService.GetAttachmentFileById(attachIdModel.Id);
                    var assignmentAttachmentFileViewModel = ServiceLocator.Current.GetInstance<AssignmentAttachmentFileViewModel>();
                    assignmentAttachmentFileViewModel.FillWithModel(fileModel);
                    files.Add(assignmentAttachmentFileViewModel);
                }
                catch (System.Exception ex)
                {
                    // The failed file is left out of the list; the other attachments still load.
                    _exceptionCollectingService.Collect(ex);
                    LogCls.WriteLog(LogCls.LogPath, "<StudentAssignmentPanelViewModel.FillWithAssigmnetDetail>__________" + ex.Message.ToString());
                }
            }
            assignment.AttachmentFiles.Clear();
            files.ForEach(assignment.AttachmentFiles.Add);
        }

    }
}
