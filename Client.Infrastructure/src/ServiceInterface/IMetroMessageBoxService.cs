using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;
using Model.WebApi;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 主窗口上的各种对话框
    /// </summary>
    public interface IMetroMessageBoxService
    {
        void SetParentWindow(Window window);
        Task<string> ShowRenameInputMessageBoxAsync(string message, string initcontent);
        Task<string> ShowNewItemInputMessageBoxAsync(string message, string initcontent);
        Task<MessageDialogResult> DeleteConfrimationMessageBoxAsync(string message);
        Task ShowHint(string hint);
        Task ShowUploadFileMessageBox(List<TypeSizeMapping> requirement, string requirementtext, Action<JsonFilePostModel> fileUploadedCallBack);
        Task ShowUploadAttachmentMessageBox(List<TypeSizeMapping> requirement, string requirementtext, Action<FileModel> attachmentUploadedCallBack, BaseMetroDialog parent = null);
        SimpleDialog WireUpDialogMessgaBox(FrameworkElement view, DialogViewModelBase datacontext);
        Task ShowProgressDialog(string message);
        Task HideProgressDialog();
        Task ShowTextMessage(string message);
    }
}
