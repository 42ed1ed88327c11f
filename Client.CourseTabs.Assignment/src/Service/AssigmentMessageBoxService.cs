/*
 * Opens the assignment dialogs (publish a new assignment, edit one, grade, give feedback, submit)
 * as MahApps Metro dialogs over the application's main window. Each method follows the same path:
 * it resolves a fresh view and view model from the service locator, joins them into a dialog
 * through the message-box service, fills in the view model and title, and then awaits the show
 * call. Editing first loads the assignment detail and its attachments from the web API services.
 * Only editing is guarded against re-entry, and every method except publishing catches and logs
 * its own errors.
 */
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using CommonServiceLocator;
using Model.WebApi;
using PublishLogger;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Client.CourseTabs.Assignment.Service
{
    public class AssigmentMessageBoxService
    {
        private readonly IAttachmentWebApiService _attachmentWebApiService;
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly IAssignmentWebApiService _assignmentWebApiService;

        /// <summary>
        /// Set only by WhenEditAssignment while it awaits its web calls, so a second edit request
        /// during that time returns at once without loading or showing anything; the other methods
        /// ignore it.
        /// </summary>
        private bool _locked;

        public AssigmentMessageBoxService(IAttachmentWebApiService attachmentWebApiService, IExceptionCollectingService exceptionCollectingService, IMetroMessageBoxService metroMessageBoxService, IAssignmentWebApiService assignmentWebApiService)
        {
            _attachmentWebApiService = attachmentWebApiService;
            _exceptionCollectingService = exceptionCollectingService;
            _metroMessageBoxService = metroMessageBoxService;
            _assignmentWebApiService = assignmentWebApiService;
        }

        /// <summary>
        /// Opens the publish dialog in "new" mode for the given assignment. It has no try/catch, so
        /// a failure in resolving, wiring or showing reaches the caller.
        /// </summary>
        public async Task WhenNewAssignment(AssignmentViewModel assignmentViewModel)
        {
            var assignmentBox = ServiceLocator.Current.GetInstance<AssignmentPublishMessageBox>();
            var assignmentBoxVm = ServiceLocator.Current.GetInstance<AssignmentPublishMessageBoxViewModel>();

            var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(assignmentBox, assignmentBoxVm);
            // The view model receives the assignment being published, and IsNew = true marks the
            // shared publish box as creating rather than editing.
            assignmentBoxVm.ToBeOpertatedAssignment = assignmentViewModel;
            assignmentBoxVm.IsNew = true;

            dialog.DialogBody = assignmentBox;
            // The title is the fixed prefix followed by the assignment's own title, so Model must
            // be non-null here.
            dialog.Title = "布置作业:" + assignmentViewModel.Model.Title;

            await DialogManager.ShowMetroDialogAsync(System.Windows.Application.Current.MainWindow as MetroWindow, dialog);
        }

        public async Task WhenEditAssignment(AssignmentViewModel assignmentViewModel)
        {
            if (_locked)
                return;

            // The flag is set before the first await, so a call arriving while the detail or
            // attachments are still loading hits the early return above.
            _locked = true;

            try
            {
                var assignmentBox = ServiceLocator.Current.GetInstance<AssignmentPublishMessageBox>();
                var assignmentBoxVm = ServiceLocator.Current.GetInstance<AssignmentPublishMessageBoxViewModel>();

                var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(assignmentBox, assignmentBoxVm);
                // Cleared before reloading, so opening the same assignment twice does not leave
                // the attachments from the first load in the list.
                assignmentViewModel.AttachmentFiles.Clear();

                #region 获取作业附件

                // The detail is stored on the view model before the loop because the loop reads
                // its AttachmentIds.
                assignmentViewModel.DetailModel = await _assignmentWebApiService.GetAssigmentDetail(assignmentViewModel.Model.Id);

                // Attachments are fetched one at a time, each awaited in turn. If any fetch
                // throws, the catch below logs it and no dialog is shown, and AttachmentFiles
                // keeps only the entries added before the failure.
                foreach (AttachIdModel attachIdModel in assignmentViewModel.DetailModel.AttachmentIds)
                {
                    var fileModel = await _attachmentWebApiService.GetAttachmentFileById(attachIdModel.Id);
                    var attachmentFile = ServiceLocator.Current.GetInstance<AssignmentAttachmentFileViewModel>();
                    attachmentFile.FillWithModel(fileModel);
                    // Each attachment view model is given the dialog that will host it.
                    attachmentFile.ParentDialog = dialog;
                    assignmentViewModel.AttachmentFiles.Add(attachmentFile);
                }

                #endregion 获取作业附件

                //新建标识，编辑作业
                assignmentBoxVm.IsNew = false;
                assignmentBoxVm.ToBeOpertatedAssignment = assignmentViewModel;
                dialog.Title = "编辑作业:" + assignmentViewModel.Model.Title;
                await DialogManager.ShowMetroDialogAsync(System.Windows.Application.Current.MainWindow as MetroWindow, dialog);
            }
            catch (Exception ex)
            {
                // Errors are passed to the exception-collecting service and also written to the
                // log file, tagged with the method name; only the message is logged, not the stack
                // trace.
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "<AssigmentMessageBoxService.WhenEditAssignment>" + "__________" + ex.Message.ToString());
            }
            finally
            {
                // Runs on success, on failure and after the show call completes, so the guard is
                // always released and editing stays possible.
                _locked = false;
            }
        }

        /// <summary>
        /// Opens the grading dialog for one student's assignment. A failure is reported to the user
        /// through the client reporting service, resolved at that moment, and its message is
        /// logged.
        /// </summary>
        public async Task WhenGrading(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            try
            {
                var gradingMessageBox = ServiceLocator.Current.GetInstance<GradingMessageBox>();
                var gradingMessageBoxViewModel = ServiceLocator.Current.GetInstance<GradingMessageBoxViewModel>();

                var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(gradingMessageBox, gradingMessageBoxViewModel);
                gradingMessageBoxViewModel.StudentAssignment = studentAssignmentViewModel;

                dialog.Title = "作业评分";
                await DialogManager.ShowMetroDialogAsync(System.Windows.Application.Current.MainWindow as MetroWindow, dialog);
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("给学生作业评分时发生了错误");
                LogCls.WriteLog(LogCls.LogPath, "<AssigmentMessageBoxService.WhenGrading>" + "__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Opens the shared submit/feedback box in feedback mode (IsFeedback = true).
        /// WhenSubmitStudentAssignment below is identical except for the mode flag, the title and
        /// the error text.
        /// </summary>
        public async Task WhenFeedbackStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            try
            {
                var submitAndFeedbackMessageBox = ServiceLocator.Current.GetInstance<SubmitAndFeedbackMessageBox>();
                var submitAndFeedbackMessageBoxViewModel = ServiceLocator.Current.GetInstance<SubmitAndFeedbackMessageBoxViewModel>();

                var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(submitAndFeedbackMessageBox, submitAndFeedbackMessageBoxViewModel);

                submitAndFeedbackMessageBoxViewModel.IsFeedback = true;
                submitAndFeedbackMessageBoxViewModel.StudentAssignment = studentAssignmentViewModel;
                dialog.Title = "给学生反馈";

                //设置所有submitionAttachmentfile的dialog以便于打开
                foreach (AssignmentSubmitionAttachmentFileViewModel submitionAttachmentFileViewModel in submitAndFeedbackMessageBoxViewModel.AttachmentFiles)
                {
                    submitionAttachmentFileViewModel.ParentDialog = dialog;
                }

                await DialogManager.ShowMetroDialogAsync(System.Windows.Application.Current.MainWindow as MetroWindow, dialog);
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("给学生作业反馈时发生了错误");
                LogCls.WriteLog(LogCls.LogPath, "<AssigmentMessageBoxService.WhenFeedbackStudentAssignment>" + "__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Opens the shared submit/feedback box in submit mode (IsFeedback = false) for the given
        /// student assignment.
        /// </summary>
        public async Task WhenSubmitStudentAssignment(StudentAssignmentViewModel studentAssignmentViewModel)
        {
            try
            {
                var submitAndFeedbackMessageBox = ServiceLocator.Current.GetInstance<SubmitAndFeedbackMessageBox>();
                var submitAndFeedbackMessageBoxViewModel = ServiceLocator.Current.GetInstance<SubmitAndFeedbackMessageBoxViewModel>();

                var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(submitAndFeedbackMessageBox, submitAndFeedbackMessageBoxViewModel);

                submitAndFeedbackMessageBoxViewModel.IsFeedback = false;
                submitAndFeedbackMessageBoxViewModel.StudentAssignment = studentAssignmentViewModel;
                dialog.Title = "提交作业";

                //设置所有submitionAttachmentfile的dialog以便于打开
                foreach (AssignmentSubmitionAttachmentFileViewModel submitionAttachmentFileViewModel in submitAndFeedbackMessageBoxViewModel.AttachmentFiles)
                {
                    submitionAttachmentFileViewModel.ParentDialog = dialog;
                }

                await DialogManager.ShowMetroDialogAsync(System.Windows.Application.Current.MainWindow as MetroWindow, dialog);
            }
            catch (Exception ex)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("提交作业时发生了错误");
                LogCls.WriteLog(LogCls.LogPath, "<AssigmentMessageBoxService.WhenSubmitStudentAssignment>" + "__________" + ex.Message.ToString());
            }
        }
    }
}
