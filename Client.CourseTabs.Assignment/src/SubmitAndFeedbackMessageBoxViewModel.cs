/*
 * Backs a dialog in which a student submits or resubmits an assignment, or a teacher writes
 * feedback on a student's submission, with a text and attached files. The caller sets IsFeedback
 * and then StudentAssignment, and the setter resets the dialog, preloading earlier text and files
 * when the assignment was already submitted. Files are added through an upload message box whose
 * callback appends to AttachmentFiles, and are removed through DeleteCommand or
 * DeleteAssignmentSubmitionAttachment. On OK the text is checked, the file ids are joined, one of
 * three web API calls is awaited, and the assignment region is then navigated back to the student
 * panel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using Model;
using Model.WebApi;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.ViewModel;

namespace Client.CourseTabs.Assignment
{
    /// <summary>
    /// HostDialog, HideDialog, ShowErrorMessage and the base OnMessageBoxOk come from
    /// DialogViewModelBase, and every attachment listed here is given HostDialog as its
    /// ParentDialog.
    /// </summary>
    public class SubmitAndFeedbackMessageBoxViewModel : DialogViewModelBase
    {
        #region Fields
        // 上传文件类型要求
        private const string RequirementText = "上传文件要求：doc、docx、pdf、zip，小于10M";
        // 支持的格式及其大小
        private static readonly List<TypeSizeMapping> SupportedFileTypeAndSize = new List<TypeSizeMapping>()
        {
            new TypeSizeMapping(".doc", 10 * 1024 * 1024),
            new TypeSizeMapping(".docx", 10 * 1024 * 1024),
            new TypeSizeMapping(".pdf", 10 * 1024 * 1024),
            new TypeSizeMapping(".zip", 10 * 1024 * 1024)
        };
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly IRegionManager _regionManager;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly IAssignmentWebApiService _assignmentWebApiService;
        // 是否上锁
        private bool _submitLock;
        // 作业描述
        private string _assignmentDescription;
        // 对话框提示的文字
        private string _hint;
        // 反馈或完成的作业
        private StudentAssignmentViewModel _studentAssignment; 

        #endregion

        #region Properties

        // 学生的作业对象
        public StudentAssignmentViewModel StudentAssignment
        {
            get { return _studentAssignment; }
            set
            {
                // A null value throws at the IsSubmited check. The previous dialog's text and files
                // are dropped first, so a first submission starts empty.
                _studentAssignment = value;
                AttachmentFiles.Clear();
                AssignmentDescription = string.Empty;
                // IsFeedback is read here, so it must be set before StudentAssignment, or the hint
                // and the preloaded content come from the wrong mode.
                Hint = IsFeedback
                           ? string.Format("为{0}同学的作业反馈信息", StudentAssignment.Student.Model.Name)
                           : string.Format("提交完成作业信息");
                // For a submitted assignment the student gets the earlier answer to edit, while
                // the teacher gets any earlier feedback. Both are read from SubmitionDetailModel,
                // which is only touched on this path.
                if (StudentAssignment.IsSubmited)
                {
                    if (!IsFeedback)
                    {
                        // 提交列表非空
                        if (StudentAssignment.SubmitedAttachmentFiles != null)
                        {
                            // 清空原来的所有数据
                            AttachmentFiles.Clear();
                            foreach (var submitedAttachmentFile in StudentAssignment.SubmitedAttachmentFiles)
                            {
                                // The file view models are shared with StudentAssignment, not
                                // copied. Removing one from AttachmentFiles leaves
                                // StudentAssignment's list as it was, but the ParentDialog set
                                // here stays on the shared object.
                                submitedAttachmentFile.ParentDialog = HostDialog;
                                AttachmentFiles.Add(submitedAttachmentFile);
                            }
                        }
                        // 填充新数据
                        AssignmentDescription = StudentAssignment.SubmitionDetailModel.Content ?? string.Empty;
                    }
                    else
                    {
                        // 临时文件列表非空
                        if (StudentAssignment.FeedBackAttachmentFiles != null)
                        {
                            // 清空原来的所有数据
                            AttachmentFiles.Clear();
                            foreach (var feedBackAttachmentFile in StudentAssignment.FeedBackAttachmentFiles)
                            {
                                feedBackAttachmentFile.ParentDialog = HostDialog;
                                AttachmentFiles.Add(feedBackAttachmentFile);
                            }
                        }

                        // 填充新数据
                        AssignmentDescription = StudentAssignment.SubmitionDetailModel.Feedback ?? string.Empty;
                    }

                }
                RaisePropertyChanged(() => StudentAssignment);
            }
        }

        public string Hint
        {
            get { return _hint; }
            set
            {
                _hint = value;
                RaisePropertyChanged(() => Hint);
            }
        }
        // 当前课程
        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }
        // 作业内容
        public string AssignmentDescription
        {
            get
            {
                return _assignmentDescription;
            }
            set
            {
                // Assigning the same text returns early, so no PropertyChanged is raised for it.
                if (value == _assignmentDescription)
                {
                    return;
                }
                _assignmentDescription = value;
                RaisePropertyChanged(() => AssignmentDescription);
            }
        }
        // 附件列表
        public ObservableCollection<AssignmentSubmitionAttachmentFileViewModel> AttachmentFiles { get; set; }
        // true说明反馈，否则是提交.
        public bool IsFeedback { get; set; }
        // 用户(非教师)添加附件.
        public DelegateCommand AddNewAttachmentCommand { get; set; }
        // 用户(非教师)删除已经添加的附件.
        public DelegateCommand<AssignmentSubmitionAttachmentFileViewModel> DeleteCommand { get; set; }

        #endregion

        #region Construct
        public SubmitAndFeedbackMessageBoxViewModel(ICourseCenterBusinessService courseCenterBusinessService,
            IExceptionCollectingService exceptionCollectingService,
            IRegionManager regionManager,
            ILoginBusinessService loginBusinessService,
            IMetroMessageBoxService metroMessageBoxService,
            IAssignmentWebApiService assignmentWebApiService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _exceptionCollectingService = exceptionCollectingService;
            _regionManager = regionManager;
            _loginBusinessService = loginBusinessService;
            _metroMessageBoxService = metroMessageBoxService;
            _assignmentWebApiService = assignmentWebApiService;
            // The flag is only set and cleared inside OnMessageBoxOk. Starting unlocked lets the
            // first OK go through.
            _submitLock = false;
            AttachmentFiles = new ObservableCollection<AssignmentSubmitionAttachmentFileViewModel>();
            // 添加附件
            AddNewAttachmentCommand = new DelegateCommand(OnAddNewAttachment);
            // 删除附件
            DeleteCommand = new DelegateCommand<AssignmentSubmitionAttachmentFileViewModel>(OnDeleteAttachment);
        }

        private void OnDeleteAttachment(AssignmentSubmitionAttachmentFileViewModel attachment)
        {
            // Removes the file from this dialog's list only. The server learns of the change on OK
            // through the joined ids. Removing an item that is not in the list does nothing.
            AttachmentFiles.Remove(attachment);
        }

        private async void OnAddNewAttachment()
        {
            // The limit is three. At 3 or more files the same HostDialog is hidden, the message is
            // shown, and the dialog is shown again, so the typed text stays in place.
            if(AttachmentFiles.Count >= 3)
            {
                await DialogManager.HideMetroDialogAsync(Application.Current.MainWindow as MetroWindow, HostDialog);
                await _metroMessageBoxService.ShowTextMessage("该作业已经包含3个附件，不能添加更多的附件了");
                await DialogManager.ShowMetroDialogAsync(Application.Current.MainWindow as MetroWindow, HostDialog);
                return;
            }
            // The dialog is hidden before the upload box opens, as in the limit branch. HostDialog
            // is handed to the upload box together with the callback.
            await HideDialog();
            // SupportedFileTypeAndSize allows .doc, .docx, .pdf and .zip up to 10 * 1024 * 1024 =
            // 10,485,760 bytes each. RequirementText is the matching text shown to the user, so
            // the two must change together.
            await _metroMessageBoxService.ShowUploadAttachmentMessageBox(SupportedFileTypeAndSize, RequirementText,
                AttachmentUploadedCallBack, HostDialog);
        }
        // 附件上传的回调函数.
        private void AttachmentUploadedCallBack(FileModel fileModel)
        {
            // A new view model is resolved from the container for each uploaded file, filled from
            // its FileModel and tied to this dialog before it is listed.
            var attachment = ServiceLocator.Current.GetInstance<AssignmentSubmitionAttachmentFileViewModel>();
            attachment.FillWithModel(fileModel);
            attachment.ParentDialog = HostDialog;
            AttachmentFiles.Add(attachment);
        }
        // 弹出窗口OK
        public override async void OnMessageBoxOk()
        {
            // Null, empty and whitespace-only text such as "   " are all rejected. The dialog
            // stays open and no request is sent.
            if (string.IsNullOrEmpty(AssignmentDescription) || (AssignmentDescription.Trim()==string.Empty))
            {
                ShowErrorMessage("错误", "内容没有填写");
                return;
            }
            // Reached only after the text passes the check, so a rejected text never reaches the
            // base handling.
            base.OnMessageBoxOk();
            // Ids are taken in AttachmentFiles order and passed to ConcatWithChar with ','. The
            // result is sent as AttachIds in every branch, including when no files are attached.
            var fileIds = AttachmentFiles.Select(file => file.Model.Id).ToList();
            var fileIdString = fileIds.ConcatWithChar(',');

            // 加锁，防止重复提交
            if (_submitLock)
                return;
            // The flag stays true while a request is awaited, so a second OK during that time
            // returns before any call. The finally block clears it.
            _submitLock = true;
            try
            {
                // Feedback is keyed by the submission's id, a first submission by the assignment's
                // id plus the current user's name, and a resubmission by the submission's id.
                if (IsFeedback)
                {
                    // 反馈
                    StudentAssignmentSubmitionFeedbackJsonModel detailToReturn = new StudentAssignmentSubmitionFeedbackJsonModel();
                    detailToReturn.Content = AssignmentDescription;
                    detailToReturn.AttachIds = fileIdString;
                    // 返回的类型，任意
                    await _assignmentWebApiService.SubmiteFeedback(detailToReturn,
                                                                      StudentAssignment.SubmitionDetailModel.Id);

                }
                else
                {

                    StudentAssignmentSubmitionJsonModel assignmentToSave = new StudentAssignmentSubmitionJsonModel();
                    assignmentToSave.Content = AssignmentDescription;
                    assignmentToSave.AttachIds = fileIdString;
                    // IsSubmited chooses between creating and updating. The same content and ids
                    // are sent either way.
                    if (!StudentAssignment.IsSubmited)
                    {
                        // 首次提交（发送HTTP请求，更新模型对象，更新DAL）
                        await _assignmentWebApiService.SubmitAssignment(assignmentToSave,
                                                                        StudentAssignment.Assignment.Model.Id,
                                                                        _loginBusinessService.CurrentUser.Model.UserName);
                    }
                    else
                    {
                        // 已经提交
                        // 更新作业（发送HTTP请求，更新提交的作业模型对象，更新DAL）
                        await _assignmentWebApiService.ResubmitAssignment(assignmentToSave,
                                                                          StudentAssignment.SubmitionDetailModel.Id);
                    }
                }
            }
            catch (Exception e)
            {
              // Any failure from the web API is reported, logged with its message and then
              // swallowed, so control goes on into finally just as on success.
              ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("提交反馈失败");
              PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<SubmitAndFeedbackMessageBoxViewModel.OnMessageBoxOk>__________" + e.Message.ToString());
            }
            finally
            {
                // Runs after success and failure alike. The lock is released and the assignment
                // main region is always sent to StudentAssignmentPanel.
                _submitLock = false;
                // 返回
                _regionManager.Regions[Constants.AssignmentMainRegion].RequestNavigate("StudentAssignmentPanel");
            }
        }

        /// <summary>
        /// Public counterpart of DeleteCommand with the same effect, for callers holding this view
        /// model directly.
        /// </summary>
        public void DeleteAssignmentSubmitionAttachment(AssignmentSubmitionAttachmentFileViewModel assignmentAttachmentFileViewModel)
        {
            AttachmentFiles.Remove(assignmentAttachmentFileViewModel);
        }

        #endregion

    }
}
