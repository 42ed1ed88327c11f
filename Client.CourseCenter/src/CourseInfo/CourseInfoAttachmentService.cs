/*
 * Opens or downloads a course attachment by id. Each call fetches the file model from the
 * attachment web API, fills a view model resolved from the service locator, and asks it to view or
 * download. A shared _locked flag makes either call return at once while another call on this
 * instance is still in progress, and the flag is reset in finally. Failures show a hint through
 * the message box service and are logged.
 */
using System;
using Client.Infrastructure.ServiceInterface;
using Model.WebApi;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel;
using CommonServiceLocator;
using System.Windows;
using Client.Infrastructure;
using PublishLogger;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using Client.CourseCenter.Panel;
using MahApps.Metro.Controls.Dialogs;

namespace Client.CourseCenter.CourseInfo
{
    internal class CourseInfoAttachmentService : ICourseInfoAttachmentService
    {
        private readonly IAttachmentWebApiService _attachmentWebApiService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;

        /// <summary>
        /// Shared by both methods, so a pending view also blocks a download and the other way
        /// round. It is set before the first await, so a second click during a fetch is dropped,
        /// not queued.
        /// </summary>
        private bool _locked;

        public CourseInfoAttachmentService(IAttachmentWebApiService attachmentWebApiService,
                                          IMetroMessageBoxService metroMessageBoxService)
        {
            _attachmentWebApiService = attachmentWebApiService;
            _metroMessageBoxService = metroMessageBoxService;
        }

        /// <summary>
        /// async void gives callers nothing to await, so every exception is caught inside and never
        /// reaches them.
        /// </summary>
        public async void ViewCourseInfoAttachment(string attachmentid)
        {
            if (_locked)
            {
                return;
            }

            _locked = true;

            try
            {
                var fileModel = await _attachmentWebApiService.GetAttachmentFileById(attachmentid);
                // A missing file counts as an error for viewing and shows the same hint as an
                // exception.
                if (fileModel == null)
                {
                    ViewNullReturnCallBack();
                    return;
                }
                var file = ServiceLocator.Current.GetInstance<FileViewModel>();
                file.FillWithModel(fileModel);
                file.OnView();
            }
            catch (Exception ex)
            {
                ViewNullReturnCallBack();
                LogCls.WriteLog(LogCls.LogPath, "Client.CourseCenter.CourseInfo.CourseInfoAttachmentService.ViewCourseInfoAttachment__________" + ex.Message.ToString());
            }
            finally
            {
                // Runs on every path, including the early return for a null model, so the lock
                // cannot stay set.
                _locked = false;
            }
        }

        public async void DownloadCourseInfoAttachment(string attachmentid)
        {
            if (_locked)
            {
                return;
            }

            _locked = true;

            try
            {
                var fileModel = await _attachmentWebApiService.GetAttachmentFileById(attachmentid);
                // For downloads a null model returns silently, unlike viewing; only an exception
                // shows the download hint.
                if (fileModel == null)
                {
                    return;
                }
                // Resolves the course-specific view model, not FileViewModel as viewing does.
                var file = ServiceLocator.Current.GetInstance<CourseInfoAttachmentFileViewModel>();
                file.FillWithModel(fileModel);
                file.OnDownload();
            }
            catch (Exception ex)
            {
                DownloadNullReturnCallBack();
                LogCls.WriteLog(LogCls.LogPath, "Client.CourseCenter.CourseInfo.CourseInfoAttachmentService.DownloadCourseInfoAttachment__________" + ex.Message.ToString());
            }
            finally
            {
                _locked = false; 
            }
        }

        private void ViewNullReturnCallBack()
        {
            _metroMessageBoxService.ShowHint("查看该课堂附件时发生了错误");
        }
        private void DownloadNullReturnCallBack()
        {
            _metroMessageBoxService.ShowHint("下载该课堂附件时发生了错误");

        }

    }
}
