/*
 * Shows MahApps Metro dialogs for renaming, creating items, confirming deletion, hints, progress
 * and file or attachment upload. SetParentWindow must run first, because most methods show their
 * dialog on the window it stores, while the two upload methods use the application's main window
 * instead. ShowProgressDialog keeps the returned controller in a field and HideProgressDialog
 * closes it, so the two must be called in that order. The upload methods resolve a view and its
 * viewmodel from the service locator, link them through WireUpDialogMessgaBox, fill in the
 * viewmodel and then show the dialog that wraps the view.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.AspNet.SignalR.Client.Hubs;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using CommonServiceLocator;
using Model.WebApi;
using MahApps.Metro.Controls;
using FileModel = Model.WebApi.FileModel;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Practices.Prism.Regions;
using System.Threading.Tasks;
using System.Security.Cryptography;
using PublishLogger;

namespace Client.Service
{
    public class MetroMessageBoxService : IMetroMessageBoxService
    {
        /// <summary>
        /// Host window for every dialog except the upload ones; it stays null until SetParentWindow
        /// succeeds.
        /// </summary>
        private MetroWindow _currentWindow;
        /// <summary>
        /// Only the most recent progress dialog is tracked, so a second ShowProgressDialog replaces
        /// this and HideProgressDialog then closes only the newer one.
        /// </summary>
        private ProgressDialogController _controller;

        #region IMessageBoxService 成员

        public void SetParentWindow(Window window)
        {
            // The as cast yields null both for a non-Metro window and for a null argument, so the
            // check below rejects both.
            _currentWindow = window as MetroWindow;
            if (_currentWindow == null) throw new Exception("The application's main window is not a MetroWindow");
        }

        public Task<string> ShowRenameInputMessageBoxAsync(string message, string initcontent)
        {
            MetroDialogSettings metroDialogSettings = new MetroDialogSettings()
            {
                DefaultText = initcontent,
                AffirmativeButtonText = "确定",
                NegativeButtonText = "取消",             
                
            };
            // DefaultText pre-fills the box with initcontent, so the user edits the current name
            // rather than typing it again.
            return DialogManager.ShowInputAsync(_currentWindow, "重命名", message, metroDialogSettings);
        }

        public Task<string> ShowNewItemInputMessageBoxAsync(string message, string initcontent)
        {
            MetroDialogSettings metroDialogSettings = new MetroDialogSettings()
            {
                DefaultText = initcontent,
                AffirmativeButtonText = "确定",
                NegativeButtonText = "取消",

            };
            return DialogManager.ShowInputAsync(_currentWindow, "新项目", message, metroDialogSettings);
        }

        public Task<MessageDialogResult> DeleteConfrimationMessageBoxAsync(string message)
        {
            MetroDialogSettings metroDialogSettings = new MetroDialogSettings()
            {               
                AffirmativeButtonText = "确定",
                NegativeButtonText = "取消",
            };
            // Two buttons are shown; callers tell confirmation from cancel by comparing the result
            // with MessageDialogResult.Affirmative.
            return DialogManager.ShowMessageAsync(_currentWindow, "删除", message, MessageDialogStyle.AffirmativeAndNegative, metroDialogSettings);
        }

        public Task ShowHint(string hint)
        {
            MetroDialogSettings metroDialogSettings = new MetroDialogSettings()
            {
                AffirmativeButtonText = "确定",
            };
            return DialogManager.ShowMessageAsync(_currentWindow, "提示", hint, MessageDialogStyle.Affirmative, metroDialogSettings);
        }

        /// <summary>
        /// Every viewmodel property the dialog reads is assigned before it is shown, so nothing set
        /// by an earlier call on the same instance carries over.
        /// </summary>
        public async Task ShowUploadFileMessageBox(List<TypeSizeMapping> requirement,
            string requirementtext, Action<JsonFilePostModel> fileUploadedCallBack)
        {
            var control = ServiceLocator.Current.GetInstance<ClientFileUploadMessageBox>();
            var viewmodel = ServiceLocator.Current.GetInstance<ClientFileUploadMessageBoxViewModel>();
            var ds = WireUpDialogMessgaBox(control, viewmodel);
            viewmodel.ErrorText = null;
            viewmodel.IsAttachment = false;
            viewmodel.RequirementText = requirementtext;
            viewmodel.SupportedFileTypeAndSize = requirement;          
            viewmodel.FileUploadCallBack = fileUploadedCallBack;
            ds.DialogBody = control;
            ds.Title = "上传文件";
            // The cast throws if the application's main window is not a MetroWindow, independent
            // of what SetParentWindow stored.
            await DialogManager.ShowMetroDialogAsync(
                (MetroWindow)Application.Current.MainWindow,             
                ds);
        }

        /// <summary>
        /// Differs from the file upload only in IsAttachment being true, the attachment callback,
        /// and ParentDialog recording the dialog this one was opened from.
        /// </summary>
        public async Task ShowUploadAttachmentMessageBox(List<TypeSizeMapping> requirement,
            string requirementtext, Action<FileModel> attachmentUploadCallBack, BaseMetroDialog parent)
        {
            var control = ServiceLocator.Current.GetInstance<ClientFileUploadMessageBox>();
            var viewmodel = ServiceLocator.Current.GetInstance<ClientFileUploadMessageBoxViewModel>();
            var ds = WireUpDialogMessgaBox(control, viewmodel);
            viewmodel.ErrorText = null;
            viewmodel.IsAttachment = true;
            viewmodel.RequirementText = requirementtext;
            viewmodel.SupportedFileTypeAndSize = requirement;
            viewmodel.AttachmentUploadCallBack = attachmentUploadCallBack;
            viewmodel.ParentDialog = parent;
            ds.DialogBody = control;
            ds.Title = "上传附件";
            await DialogManager.ShowMetroDialogAsync(
                (MetroWindow)Application.Current.MainWindow,
                ds);
        }

        /// <summary>
        /// Links three ways: the viewmodel gets its hosting dialog, the view gets the viewmodel for
        /// its bindings, and the dialog gets the view as its body.
        /// </summary>
        public SimpleDialog WireUpDialogMessgaBox(FrameworkElement view, DialogViewModelBase datacontext)
        {
            SimpleDialog ds = new SimpleDialog();
            datacontext.HostDialog = ds;
            ds.DialogBody = view;
            view.DataContext = datacontext;
            return ds;
        }

        public async Task ShowProgressDialog(string message)
        {
            MetroDialogSettings metroDialogSettings = new MetroDialogSettings()
            {
               
                NegativeButtonText = "取消"
            };
            // The false argument makes the dialog non-cancelable, so no cancel button appears even
            // though NegativeButtonText is set.
            _controller = await DialogManager.ShowProgressAsync(_currentWindow, "请稍候", message, false, metroDialogSettings);
        }

        public Task HideProgressDialog()
        {         
            // Precondition: ShowProgressDialog must have completed, since _controller is null
            // until then.
            return _controller.CloseAsync();
        }

        public async Task ShowTextMessage(string message)
        {
            MetroDialogSettings metroDialogSettings = new MetroDialogSettings()
            {            
                AffirmativeButtonText = "确定"
            };
            await DialogManager.ShowMessageAsync(_currentWindow, "提示", message, MessageDialogStyle.Affirmative, metroDialogSettings);
        }

        #endregion
    }
}
