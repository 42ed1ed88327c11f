/*
 * Represents one student's submission for one assignment and turns server submission data into a
 * single status and display message. All three Fill methods end in FillWithSubmitionModel, which
 * derives Status from the submitted, graded and rejected flags. Commands and context-menu
 * overrides check the current course role and the status. When an action is not allowed they show
 * an error dialog on the main window; otherwise they pass this object, or its Assignment, to the
 * assignment business service.
 */
using System;
using System.Collections.ObjectModel;
using Client.CourseTabs.Assignment.Interface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Model.WebApi;

namespace Client.CourseTabs.Assignment.ViewModel
{
    public class StudentAssignmentViewModel : Infrastructure.ContextMenuOperationBase.ContextMenuItem
    {
        private readonly ICourseAssignmentBusinessService _courseAssignmentBusinessService;
        private readonly Infrastructure.ServiceInterface.ICourseCenterBusinessService _courseCenterBusinessService;
        private SubmitionStatusEnum _status;
        public Infrastructure.ViewModel.MemberViewModel Student { get; set; }

        /// <summary>
        /// True for every status except UnSubmit, so a rejected submission still counts as
        /// submitted.
        /// </summary>
        public bool IsSubmited
        {
            get { return Status != SubmitionStatusEnum.UnSubmit; }
        }

        public SubmitionStatusEnum Status
        {
            get { return _status; }
            set
            {
                // An equal value returns before any notification; IsSubmited and MsgToShow are
                // raised as well because both are computed from Status.
                if (value == _status) return;
                _status = value;
                RaisePropertyChanged(() => Status);
                RaisePropertyChanged(() => IsSubmited);
                RaisePropertyChanged(() => MsgToShow);
            }
        }

        /// <summary>
        /// Set only by FillWithSubmitionModel, which stores it before deriving Status; MsgToShow
        /// reads GradePoint from it.
        /// </summary>
        public StudentAssignmentSubmitionStatusModel SubmitionModel { get; private set; }

        public StudentAssignmentSubmitionDetailModel SubmitionDetailModel { get; private set; }

        public AssignmentViewModel Assignment { get; private set; }


        /// <summary>
        /// 教师查看学生作业
        /// </summary>
        public DelegateCommand DiveIntoStudentAssignmentCommand { get; set; }

        /// <summary>
        /// 提交作业
        /// </summary>
        public DelegateCommand SubmitAssignmentCommand { get; set; }

        /// <summary>
        /// 评分
        /// </summary>
        public DelegateCommand GradeAssignmentCommand { get; set; }

        /// <summary>
        /// 反馈
        /// </summary>
        public DelegateCommand FeedbackAssignmentCommand { get; set; }

        /// <summary>
        /// Creates the four commands and empty attachment collections but leaves Assignment unset.
        /// FillWithAssignment must run before submit, delete or edit, because they read Assignment.
        /// </summary>
        public StudentAssignmentViewModel(ICourseAssignmentBusinessService courseAssignmentBusinessService, Infrastructure.ServiceInterface.ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseAssignmentBusinessService = courseAssignmentBusinessService;
            _courseCenterBusinessService = courseCenterBusinessService;

            DiveIntoStudentAssignmentCommand = new DelegateCommand(OnDiveIntoStudentAssignment);
            SubmitAssignmentCommand = new DelegateCommand(OnSubmitAssignment);

            GradeAssignmentCommand = new DelegateCommand(OnGradeAssignment);
            FeedbackAssignmentCommand = new DelegateCommand(OnFeedbackAssignment);

            SubmitedAttachmentFiles = new ObservableCollection<AssignmentSubmitionAttachmentFileViewModel>();
            FeedBackAttachmentFiles = new ObservableCollection<AssignmentSubmitionAttachmentFileViewModel>();
        }

        /// <summary>
        /// 当前课程
        /// </summary>
        public CourseViewModel CurrentCourse
        {
            // Read from the service on every access, so role checks use whichever course is
            // current when a command runs.
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        /// <summary>
        /// 已提交的附件
        /// </summary>
        public ObservableCollection<AssignmentSubmitionAttachmentFileViewModel> SubmitedAttachmentFiles { get; set; }

        /// <summary>
        /// 反馈的附件
        /// </summary>
        public ObservableCollection<AssignmentSubmitionAttachmentFileViewModel> FeedBackAttachmentFiles { get; set; }

        /// <summary>
        /// 用来显示的消息
        /// </summary>
        public string MsgToShow
        {
            get
            {
                // Graded, and any status not listed here, shows a score label followed by
                // GradePoint; for example, GradePoint "85" gives the label plus 85.
                if (Status == SubmitionStatusEnum.UnSubmit) return "未提交";
                if (Status == SubmitionStatusEnum.NotGraded) return "未评分";
                if (Status == SubmitionStatusEnum.Rejected) return "作业退回";
                if (Status == SubmitionStatusEnum.Graded) return "得分：" + SubmitionModel.GradePoint;
                return "得分：" + SubmitionModel.GradePoint;
            }
        }

        private async void OnGradeAssignment()
        {
            // Only teachers or assistants may grade, and only a submitted assignment can be
            // graded; otherwise an error dialog is awaited and nothing is sent.
            if (!CurrentCourse.IsTeacher && !CurrentCourse.IsAssistant)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "您无权为这个学生的作业评分。");
                return;
            }
            if (Status == SubmitionStatusEnum.UnSubmit)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "这个学生还没有交作业，不能评分。");
                return;
            }

            _courseAssignmentBusinessService.GradeStudentAssignment(this);
        }

        private async void OnFeedbackAssignment()
        {
            // Uses the same role and submission checks as grading.
            if (!CurrentCourse.IsTeacher && !CurrentCourse.IsAssistant)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "您无权给这个学生这次作业提供反馈信息。");
                return;
            }
            if (Status == SubmitionStatusEnum.UnSubmit)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "这个学生还没有交作业，不能对这次作业提供反馈信息。");
                return;
            }
            _courseAssignmentBusinessService.FeedbackStudentAssignment(this);
        }

        /// <summary>
        /// Checks run in order: student role, deadline, then graded state. A NotGraded or Rejected
        /// submission can still be resubmitted before the deadline.
        /// </summary>
        private async void OnSubmitAssignment()
        {
            if (!CurrentCourse.IsStudent)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "您不是学生不能提交作业。");
                return;
            }
            if (Assignment.IsOverDated)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "这个作业已经截止了。");
                return;
            }

            if (Status == SubmitionStatusEnum.Graded)
            {
                await DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "老师已经对您的作业评分，您不能再提交了。");
                return;
            }
            _courseAssignmentBusinessService.SubmitStudentAssignment(this);
        }

        private void OnDiveIntoStudentAssignment()
        {
            // No role or status check is made here; the service receives this object as is.
            _courseAssignmentBusinessService.TeacherDiveIntoStudentAssignment(this);
        }

        /// <summary>
        /// 用作业的提交状态填充学生作业视图模型
        /// </summary>
        /// <param name="submition"></param>
        public void FillWithSubmitionModel(StudentAssignmentSubmitionStatusModel submition)
        {
            // Stored before Status changes, so MsgToShow never reads a stale GradePoint once
            // notifications fire.
            SubmitionModel = submition;

            {
                // If submitted and graded but GradePoint is null or empty, no branch matches and
                // Status keeps its previous value.
                if (!submition.Submited)
                {
                    Status = SubmitionStatusEnum.UnSubmit;
                }
                else if (submition.IsGraded && !string.IsNullOrEmpty(submition.GradePoint))
                {
                    Status = SubmitionStatusEnum.Graded;
                }
                else if (!submition.IsGraded)
                {
                    Status = SubmitionStatusEnum.NotGraded;
                }
            }

            // Rejection overrides every status except Graded. For example, Submited=false with
            // IsRejected=true gives UnSubmit and then Rejected, and Submited=true, IsGraded=false,
            // IsRejected=true gives NotGraded and then Rejected.
            if (Status != SubmitionStatusEnum.Graded && submition.IsRejected)
            {
                Status = SubmitionStatusEnum.Rejected;
            }

            // Raised again even when Status is unchanged, because the setter's early return would
            // skip them while SubmitionModel may have changed.
            RaisePropertyChanged(() => MsgToShow);
            RaisePropertyChanged(() => IsSubmited);
        }

        /// <summary>
        /// 用作业的提交状态详情填充学生作业视图模型
        /// </summary>
        public void FillWithSubmitionDetailModel(StudentAssignmentSubmitionDetailModel submitiondetail)
        {
            // The detail's IsGraded is text, and only the exact string "True" counts as graded, so
            // "true" gives false. A detail record is always treated as submitted.
            SubmitionDetailModel = submitiondetail;
            var model = new StudentAssignmentSubmitionStatusModel
                            {
                                GradePoint = submitiondetail.GradePoint,
                                IsGraded = submitiondetail.IsGraded == "True",
                                IsRejected = submitiondetail.IsRejected,
                                Submited = true,
                                Id = submitiondetail.Id
                            };
            FillWithSubmitionModel(model);
        }

        public void FillWithAssignment(AssignmentViewModel assignmentViewModel)
        {
            Assignment = assignmentViewModel;

            // The assignment's IsGrade and IsSubmit are integer flags; only the value 1 counts as
            // true.
            var model = new StudentAssignmentSubmitionStatusModel
            {
                GradePoint = Assignment.Model.GradePoint,
                IsGraded = Assignment.Model.IsGrade == 1,
                Submited = Assignment.Model.IsSubmit == 1,
                IsRejected = Assignment.Model.IsRejected,
                Id = Assignment.Model.SubmitId
            };
            FillWithSubmitionModel(model);
        }

        #region overrides

        /// <summary>                   
        /// 上下文菜单标题
        /// </summary>
        public override string ContextMenuTitle
        {
            // Falls back to the bare prefix when no assignment has been attached yet.
            get { return Assignment != null ? "作业：" + Assignment.Model.Title : "作业："; }
        }

        public override string EditItemTitle
        {
            get { return "修改作业信息"; }
        }

        /// <summary>
        /// Deleting and editing require IsAboveAssistant; viewing is open to every role.
        /// </summary>
        public override bool CanDelete()
        {
            return CurrentCourse.IsAboveAssistant;
        }

        public override bool CanView()
        {
            return true;
        }

        public override bool CanEdit()
        {
            return CurrentCourse.IsAboveAssistant;
        }

        public override void OnDelete()
        {
            base.OnDelete();

            // Deletes the whole assignment, not just this student's submission, after the base
            // handling runs.
            _courseAssignmentBusinessService.DeleteAssignment(Assignment);
        }

        public override void OnView()
        {
            base.OnView();

            // The roles are checked independently: if neither applies, only the base behavior
            // runs, and if both apply, both navigations are requested.
            if (CurrentCourse.IsAboveAssistant)
            {
                _courseAssignmentBusinessService.TeacherDiveIntoAssignment(this);
            }
            if (CurrentCourse.IsStudent)
            {
                _courseAssignmentBusinessService.StudentDiveIntoStudentAssignment(this);
            }
        }

        public override void OnEdit()
        {
            base.OnEdit();
            // Passes the assignment itself to the service, so edits apply to the assignment rather
            // than to the submission.
            _courseAssignmentBusinessService.ModifyAssignment(Assignment);
        }
        #endregion
    }
}
