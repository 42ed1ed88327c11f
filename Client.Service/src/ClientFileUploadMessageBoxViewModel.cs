/*
 * A file-picker dialog's view model that checks the chosen file's type and size against
 * SupportedFileTypeAndSize, then uploads it behind a progress dialog. After the size check,
 * SelectFile hides the host dialog. IsAttachment then picks one of two paths. UploadFile builds a
 * JsonFilePostModel from the upload result. UploadAttachment also registers the upload against the
 * current course and fetches it back as a FileModel. On failure, WhenFailed closes the shared
 * _controler progress dialog, shows an error and reshows the host dialog, and the callback
 * receives null. SupportedFileTypeAndSize and the callback matching IsAttachment must be set
 * before SelectFileCommand runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Client.Infrastructure;
using Client.Infrastructure.MoocFileServiceReference;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Win32;
using Model.WebApi;
using System.Windows.Controls;
using Client.Infrastructure.ViewModel;
using MahApps.Metro.Controls;
using Newtonsoft.Json;
using PublishLogger;

namespace Client.Service
{
    public class ClientFileUploadMessageBoxViewModel : DialogViewModelBase
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IAttachmentWebApiService _attachmentWebApiService;
        private readonly ILoginBusinessService _loginBusinessService;
        private int _uploadProgress;
        /// <summary>
        /// Progress dialog of the current upload, opened by UploadFile or UploadAttachment and
        /// closed by them or by WhenFailed, so WhenFailed must only run after one of those has set
        /// it.
        /// </summary>
        private ProgressDialogController _controler;
        private string _errorText;
        private string _requirementText;

        /// <summary>
        /// When set, this dialog is shown again after a successful attachment upload and after
        /// cancel.
        /// </summary>
        public BaseMetroDialog ParentDialog { get; set; }

        public CourseViewModel CurrentCourse
        {
            get { return _courseCenterBusinessService.CurrentCourse; }
        }

        public Action<FileModel> AttachmentSuccessCallBack { get; set; }

        /// <summary>
        /// Each Type is matched against the lower-cased extension including its dot, so entries
        /// must look like ".pdf". Each Size is a byte limit compared with FileInfo.Length.
        /// </summary>
        public List<TypeSizeMapping> SupportedFileTypeAndSize { get; set; }

        public string RequirementText
        {
            get { return _requirementText; }
            set
            {
                if (value == _requirementText)
                {
                    return;
                }
                _requirementText = value;
                RaisePropertyChanged(() => RequirementText);
            }
        }

        /// <summary>
        /// Chooses in SelectFile between UploadAttachment with AttachmentUploadCallBack and
        /// UploadFile with FileUploadCallBack.
        /// </summary>
        public bool IsAttachment { get; set; }

        public Action<JsonFilePostModel> FileUploadCallBack { get; set; }

        public Action<FileModel> AttachmentUploadCallBack { get; set; }

        public int UploadProgress
        {
            get { return _uploadProgress; }
            set
            {
                if (value == _uploadProgress)
                {
                    return;
                }
                _uploadProgress = value;
                RaisePropertyChanged(() => UploadProgress);
            }
        }

        public DelegateCommand SelectFileCommand { get; set; }

        public ClientFileUploadMessageBoxViewModel(ICourseCenterBusinessService courseCenterBusinessService,
            IAttachmentWebApiService attachmentWebApiService, ILoginBusinessService loginBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _attachmentWebApiService = attachmentWebApiService;
            _loginBusinessService = loginBusinessService;
            SelectFileCommand = new DelegateCommand(SelectFile);
        }

        private async void SelectFile()
        {
            var fileDialog = new OpenFileDialog();
            // Builds a pattern such as "*.pdf;*.docx" from the supported types.
            var patten = SupportedFileTypeAndSize.Aggregate(string.Empty,
                (current, kp) => current + "*" + kp.Type + ";");
            // For types ".pdf" and ".docx" the aggregate gives "*.pdf;*.docx;", and trimming
            // leaves "*.pdf;*.docx". An empty list gives an empty pattern.
            patten = patten.TrimEnd(';');
            fileDialog.Filter = "支持的文件格式|" + patten;
            if (fileDialog.ShowDialog() == true)
            {
                var selectedFile = new FileInfo(fileDialog.FileName);
                // The file may have been removed between the dialog closing and this check.
                if (!selectedFile.Exists) return;
                // The first entry whose Type equals the extension decides. ".PDF" becomes ".pdf"
                // before comparing. If no entry matches, the loop ends with no upload and no error
                // text.
                foreach (var kp in SupportedFileTypeAndSize)
                {
                    if (selectedFile.Extension.ToLower() != kp.Type) continue;
                    // With a limit of 5242880 and a 6000000-byte file, ErrorText is set and the
                    // host dialog stays open for another choice.
                    if (selectedFile.Length > kp.Size)
                    {
                        ErrorText = "这里要求上传的 " + kp.Type + " 文件不能大于" +
                                    FileSizeConvertor.ReadablizeBytes(kp.Size.ToString(CultureInfo.InvariantCulture)) +
                                    "，请尝试压缩、精简或重新选择文件";
                        return;
                    }
                    // The host dialog is hidden before the progress dialog opens. WhenFailed shows
                    // it again if the upload fails.
                    await DialogManager.HideMetroDialogAsync((MetroWindow)Application.Current.MainWindow,
                        base.HostDialog);
                    var uploadingFile = new FileInfo(fileDialog.FileName);
                    if (IsAttachment)
                    {
                        var result = await UploadAttachment(uploadingFile);
                        // The result is null when the upload failed, and it is still passed to the
                        // callback.
                        AttachmentUploadCallBack(result);
                    }
                    else
                    {
                        var result = await UploadFile(uploadingFile);
                        FileUploadCallBack(result);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike the other setters, this one raises a change on every assignment, so setting the
        /// same message again still notifies the view.
        /// </summary>
        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }

        /// <summary>
        /// Returns null on any exception, after logging it and starting the failure dialog.
        /// </summary>
        public async Task<JsonFilePostModel> UploadFile(FileInfo uploadingFile)
        {
            _controler =
                await
                    DialogManager.ShowProgressAsync((MetroWindow)Application.Current.MainWindow, "上传中……",
                        uploadingFile.FullName);
            try
            {

                // The blocking upload runs on a worker task so the UI thread stays free. Progress
                // is reported through _controler.SetProgress.
                var cloudPostResult = await Task.Factory.StartNew(() => FileTransferUtilities.UploadFile(uploadingFile.FullName, _controler.SetProgress));
                // Checking IsOpen avoids closing a progress dialog that is already closed.
                if (_controler.IsOpen)
                {
                    await _controler.CloseAsync();
                }
                var result = new JsonFilePostModel();
                // The model gets the upload result, the current user's name and the file name
                // without its directory.
                result.FillWithCloudProcessInfoModel(cloudPostResult, _loginBusinessService.CurrentUser.UserName,
                    uploadingFile.Name);
                return result;
            }
            catch (Exception exception)
            {
                // WhenFailed is async void and not awaited, so logging and returning null go ahead
                // while the error dialogs are still showing.
                WhenFailed();
                LogCls.WriteLog(LogCls.LogPath, "<ClientFileUploadMessageBoxViewModel.UploadFile>__________" + exception.Message.ToString());
                return null;
            }
        }

        /// <summary>
        /// Uploads, registers the upload under the current course's Model.Id, then fetches the
        /// stored file by the returned FileId. The progress dialog stays open across all three
        /// steps. Any exception returns null after the failure handling.
        /// </summary>
        public async Task<FileModel> UploadAttachment(FileInfo uploadingFile)
        {
            _controler =
                await
                    DialogManager.ShowProgressAsync((MetroWindow)Application.Current.MainWindow, "上传中……",
                        uploadingFile.FullName);
            try
            {

                var cloudPostResult = await Task.Factory.StartNew(() => FileTransferUtilities.UploadFile(uploadingFile.FullName, _controler.SetProgress));
                var registrationModel = new JsonAttachmentRegistrationModel();
                registrationModel.FillWithCloudProcessInfoModel(cloudPostResult, _loginBusinessService.CurrentUser.UserName,
                    uploadingFile.Name);
                var result =
                    await _attachmentWebApiService.RegisterAttachment(registrationModel, _courseCenterBusinessService.CurrentCourse.Model.Id);
                var attachmentFile = await _attachmentWebApiService.GetAttachmentFileById(result.FileId);
                if (_controler.IsOpen)
                {
                    await _controler.CloseAsync();
                }
                // On success the parent dialog is shown again. On failure WhenFailed reshows
                // HostDialog instead.
                if (this.ParentDialog != null)
                {
                    await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, ParentDialog);
                }
                return attachmentFile;
            }
            catch (Exception exception)
            {
                WhenFailed();
                LogCls.WriteLog(LogCls.LogPath, "<ClientFileUploadMessageBoxViewModel.UploadAttachment>__________" + exception.Message.ToString());
                return null;
            }
        }

        /// <summary>
        /// Closes the progress dialog if it is open and shows the error message with its checklist.
        /// It then reshows the host dialog so the user can pick another file.
        /// </summary>
        private async void WhenFailed()
        {
            if (_controler.IsOpen)
            {
                await _controler.CloseAsync();
            }
            await
                DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "失败",
                    "上传文件时发生了错误导致上传失败。\r\n<1>如果您上传的是Office文档，请核查：\r\n1 您的Office文档是或否有密码保护。\r\n2 您的Office文档是否含有受保护的内容。\r\n3 请不要上传使用WPF或者其他编辑工具编辑过的文档。\r\n4 您是否还在编辑Office文档，没有关闭它就开始上传了。\r\n5 尽量把Word文档，Excel表格，Powerpoint幻灯片保存成docx,xlsx,pptx格式后上传。\r\n6 如果您不知道您的Offce文档哪里存在问题，请将文档转换为xps格式后上传。\r\n\r\n<2>如果您上传的是PDF文档,请核查：\r\n1 您的PDF文档是或否有密码保护。\r\n2 如果您不知道您的Pdf文档哪里存在问题，请将文档转换为Xps格式后上传。\r\n\r\n<3>如果您上传的是较大视频，请核查:\r\n1 您的网络条件是否良好。\r\n\r\n如果还是无法上传，请联系客服。");
            await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, HostDialog);
        }

        /// <summary>
        /// Hides this dialog and returns to the parent dialog when one is set.
        /// </summary>
        public async override void OnMessageBoxCancel()
        {
            await DialogManager.HideMetroDialogAsync((MetroWindow)Application.Current.MainWindow, HostDialog);
            if (ParentDialog != null)
            {
                await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, ParentDialog);
            }
        }
    }
}
