/*
 * Coordinates the assignment tab: it records which assignment and student assignment are current,
 * switches the main assignment region to the matching panel, and hands create, edit, feedback,
 * submit and grade work to the assignment dialog service. Delete, post and put go through the web
 * API service, each scoped by the current course's id where one is needed, and raise
 * AssignmentListShouldUpdate once the awaited call returns so listeners can reload. The async void
 * methods cannot be awaited by callers, so completion is visible only through that event or the
 * dialogs.
 */
using Client.Infrastructure.ServiceInterface;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Model;
using Model.WebApi;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;


namespace Client.CourseTabs.Assignment.Service
{
    public class CourseAssignmentBusinessService : ICourseAssignmentBusinessService
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly AssigmentMessageBoxService _assigmentMessageBoxService;
        private readonly IMetroMessageBoxService _messageBoxService;

        private readonly IAssignmentWebApiService _assignmentWebApiService;

        private readonly IRegionManager _regionManager;

        /// <summary>
        /// Set by the dive-in methods before each navigation request, so the current selection is
        /// already in place when the requested panel is reached.
        /// </summary>
        public AssignmentViewModel CurrentAssigment { get; set; }
        public StudentAssignmentViewModel CurrentStudentAssignment { get; set; }

        /// <summary>
        /// Raised after a confirmed delete and after each post or put; not raised by create or
        /// edit, which only open dialogs.
        /// </summary>
        public event EventHandler AssignmentListShouldUpdate;

        public CourseAssignmentBusinessService(ICourseCenterBusinessService courseCenterBusinessService, AssigmentMessageBoxService assigmentMessageBoxService, IMetroMessageBoxService messageBoxService, ICourseMemberBusinessService courseMemberBusinessService, IAssignmentWebApiService assignmentWebApiService, IRegionManager regionManager)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _assigmentMessageBoxService = assigmentMessageBoxService;
            _messageBoxService = messageBoxService;
            _assignmentWebApiService = assignmentWebApiService;
            _regionManager = regionManager;
        }

        public void TeacherDiveIntoAssignment(StudentAssignmentViewModel assignmentViewModel)
        {
            CurrentStudentAssignment = assignmentViewModel;
            CurrentAssigment = assignmentViewModel.Assignment;
            // Changing the current objects before RequestNavigate matters; reversing the order
            // would navigate while the previous selection is still current.
            _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("AssignmentTeacherPanel");
        }

        public void TeacherDiveIntoStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            // Unlike the other dive-in methods, this one leaves CurrentAssigment unchanged, so it
            // keeps whatever assignment was set earlier.
            CurrentStudentAssignment = studentAssignmentViewModel;
            // Both attachment collections are emptied on the view model itself before navigating,
            // so files listed on an earlier visit do not remain.
            CurrentStudentAssignment.SubmitedAttachmentFiles.Clear();
            CurrentStudentAssignment.FeedBackAttachmentFiles.Clear();

            _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("StudentAssignmentPanel");
        }

        public void StudentDiveIntoStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            CurrentStudentAssignment = studentAssignmentViewModel;
            CurrentAssigment = studentAssignmentViewModel.Assignment;

            _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("StudentAssignmentPanel");
        }

        public async void DeleteAssignment(AssignmentViewModel assignmentViewModel)
        {
            // Only an Affirmative result deletes; any other result leaves the assignment and the
            // list untouched. The prompt text includes the assignment's title.
            if ((await _messageBoxService.DeleteConfrimationMessageBoxAsync(string.Format("作业：{0}", assignmentViewModel.Model.Title))) == MessageDialogResult.Affirmative)
            {
                // The list event waits for this await, so listeners reload only after the server
                // call has returned.
                await _assignmentWebApiService.DeleteAssignment(assignmentViewModel.Model.Id);
                InvokeUpdateAssignmentsEvent();
            }
        }

        public async void CreateAssignment()
        {
            // Resolved from the service locator rather than constructed, then given fresh model,
            // detail and an empty attachment list so the dialog never sees null collections.
            var newAssignmentViewModel = ServiceLocator.Current.GetInstance<AssignmentViewModel>();
            newAssignmentViewModel.Model = new AssignmentModel();
            newAssignmentViewModel.DetailModel = new AssignmentDetailModel();
            newAssignmentViewModel.DetailModel.AttachmentIds = new List<AttachIdModel>();
            newAssignmentViewModel.Model.Title = "新作业";
            newAssignmentViewModel.DetailModel.Content = "输入作业要求";
            newAssignmentViewModel.Model.BeginTime = DateTime.Now.ConvertToJavaLong();
            // Both times derive from the same local clock; for example, a begin time of now gives
            // an end time fourteen days later, converted by ConvertToJavaLong.
            newAssignmentViewModel.Model.EndTime = DateTime.Now.AddDays(14).ConvertToJavaLong();

            await _assigmentMessageBoxService.WhenNewAssignment(newAssignmentViewModel);
        }

        public async void PostAssignment(JsonNewAssignmentInfoModel submitionModel)
        {
            // Requires CurrentCourse and its Model to be set; the course id comes from whatever
            // course the course center holds at call time.
            await _assignmentWebApiService.PostAssignment(submitionModel, _courseCenterBusinessService.CurrentCourse.Model.Id);
            InvokeUpdateAssignmentsEvent();
        }

        public async void PutAssignment(JsonNewAssignmentInfoModel submitionModel, AssignmentViewModel toBeOpertatedAssignment)
        {
            // The put targets the existing assignment's id within the current course.
            await _assignmentWebApiService.PutAssignment(submitionModel, _courseCenterBusinessService.CurrentCourse.Model.Id, toBeOpertatedAssignment.Model.Id);
            InvokeUpdateAssignmentsEvent();
        }

        public async void ModifyAssignment(AssignmentViewModel assignment)
        {
            await _assigmentMessageBoxService.WhenEditAssignment(assignment);
        }

        public async Task<IEnumerable<AssignmentModel>> GetAssignments()
        {
            // Returns the server's list for the current course directly, without caching it.
            return await _assignmentWebApiService.GetAssignments(_courseCenterBusinessService.CurrentCourse.Model.Id);
        }

        public async void FeedbackStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            await _assigmentMessageBoxService.WhenFeedbackStudentAssignment(studentAssignmentViewModel);
        }

        public async void SubmitStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            await _assigmentMessageBoxService.WhenSubmitStudentAssignment(studentAssignmentViewModel);
        }

        public async void GradeStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            await _assigmentMessageBoxService.WhenGrading(studentAssignmentViewModel);
        }

        public void InvokeUpdateAssignmentsEvent()
        {
            // With no subscribers the event is null and nothing happens; a new EventArgs is passed
            // on every raise.
            if (AssignmentListShouldUpdate != null)
                AssignmentListShouldUpdate(this, new EventArgs());
        }
    }
}
