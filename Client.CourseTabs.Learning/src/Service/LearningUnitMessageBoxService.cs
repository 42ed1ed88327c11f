/*
 * Opens the learning unit information dialog for a new or an existing unit. Each call resolves a
 * fresh view and view model from the service locator, joins them into a Metro dialog through the
 * message box service and shows it over the main window. Edit first loads the unit's guidance
 * attachment through the attachment web API, then opens the dialog in edit mode. Two instance
 * flags make a second call return without doing anything while an earlier one is still running.
 * Failures are caught, passed to WhenFailed and written to the log rather than thrown.
 */
using System;
using System.Windows;
using Client.CourseTabs.Learning.Learning;
using Client.Infrastructure.ServiceInterface;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using CommonServiceLocator;
using Client.Infrastructure.ViewModel.Folder;
using Client.Infrastructure.ViewModel.File;
using System.Threading.Tasks;
using PublishLogger;
using Model.WebApi;

namespace Client.CourseTabs.Learning.Service
{
    /// <summary>
    /// 实现学习单元元素信息编辑对话框服务
    /// </summary>
    public class LearningUnitMessageBoxService : ILearningUnitMessageBoxService
    {
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly IAttachmentWebApiService _attachmentWebApiService;

        /// <summary>
        /// Set while a dialog is being built and shown; New and Edit both skip the dialog step
        /// while it is set, so one instance opens only one dialog at a time.
        /// </summary>
        private bool _locked = false;
        /// <summary>
        /// Set only while Edit loads the guidance attachment; a second Edit arriving meanwhile
        /// returns at once and opens no dialog.
        /// </summary>
        private bool _attachmentLocked = false;

        /// <summary>
        /// 构造一个新的学习单元元素信息编辑对话框服务
        /// </summary>
        /// <param name="metroMessageBoxService"></param>
        /// <param name="attachmentWebApiService"></param>
        public LearningUnitMessageBoxService(IMetroMessageBoxService metroMessageBoxService, IAttachmentWebApiService attachmentWebApiService)
        {
            this._metroMessageBoxService = metroMessageBoxService;
            this._attachmentWebApiService = attachmentWebApiService;
        }

        /// <summary>
        /// 添加一个学习单元
        /// </summary>
        /// <param name="learningUnit">相应的学习单元视图模型</param>
        public async Task New(LearningUnitViewModel learningUnit)
        {
            //在同一时间禁止打开对话框再次操作
            if (_locked)
            {
                return;
            }
            // Checked and set before the first await, so a call made while this one is awaiting
            // sees the flag and returns.
            _locked = true;

            try
            {
                var view = ServiceLocator.Current.GetInstance<LearningUnitMessageBox>();
                var viewModel = ServiceLocator.Current.GetInstance<LearningUnitMessageBoxViewModel>();
                var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(view, viewModel);

                // Only the new-unit path gives the dialog to the view model; Edit gives it to the
                // guidance attachment instead.
                viewModel.HostDialog = dialog;

                //设定当前为新建
                viewModel.IsNew = true;
                viewModel.CurrentLearningUnit = learningUnit;

                dialog.Title = "学习单元:" + learningUnit.Model.Title;

                await DialogManager.ShowMetroDialogAsync(Application.Current.MainWindow as MetroWindow, dialog);
            }
            catch (Exception exception)
            {
                WhenFailed(exception);
                LogCls.WriteLog(LogCls.LogPath, "<LearningUnitMessageBoxService.New>__________" + exception.Message.ToString());
            }
            finally
            {
                // Released in finally, so a failed lookup or show does not leave later New and
                // Edit calls blocked.
                _locked = false;
            }
        }

        /// <summary>
        /// 当调用对话框异常时的方法
        /// </summary>
        /// <param name="exception">异常</param>
        private void WhenFailed(Exception exception)
        {

        }

        /// <summary>
        /// 编辑一个学习单元
        /// </summary>
        /// <param name="leraningUnitViewModel">具体的学习单元视图模型</param>
        public async Task Edit(LearningUnitViewModel leraningUnitViewModel)
        {
            if (_attachmentLocked)
            {
                return;
            }
            _attachmentLocked = true;

            try
            {
                // Cleared first, so a unit whose model has no attachment id, or whose fetch fails,
                // does not keep the attachment view model from an earlier edit.
                leraningUnitViewModel.GuidanceAttachment = null;
                if (leraningUnitViewModel.Model.GuidanceAttachment != null)
                {
                    // The model holds only the attachment id; the file data comes from the web API
                    // and is copied into a new file view model.
                    var fileModel = await _attachmentWebApiService.GetAttachmentFileById(leraningUnitViewModel.Model.GuidanceAttachment);
                    var guidanceAttachmentFileViewModel = ServiceLocator.Current.GetInstance<AnnouncementAttachmentFileViewModel>();
                    guidanceAttachmentFileViewModel.FillWithModel(fileModel);
                    leraningUnitViewModel.GuidanceAttachment = guidanceAttachmentFileViewModel;
                }
            }
            catch (Exception exception)
            {
                WhenFailed(exception);
                LogCls.WriteLog(LogCls.LogPath, "<LearningUnitMessageBoxService.Edit-01>__________" + exception.Message.ToString());
            }
            finally
            {
                // This flag is released before the dialog step starts, and a failed fetch still
                // goes on to open the dialog without an attachment.
                _attachmentLocked = false;
            }

            //在同一时间禁止打开对话框再次操作
            if (_locked)
            {
                // Checked only after the attachment fetch: if another dialog is already open, the
                // attachment has been reloaded but no second dialog appears.
                return;
            }
            _locked = true;

            try
            {
                var view = ServiceLocator.Current.GetInstance<LearningUnitMessageBox>();
                var viewModel = ServiceLocator.Current.GetInstance<LearningUnitMessageBoxViewModel>();
                var dialog = _metroMessageBoxService.WireUpDialogMessgaBox(view, viewModel);

                viewModel.IsNew = false;

                //设置父对话框
                if (leraningUnitViewModel.GuidanceAttachment != null)
                {
                    leraningUnitViewModel.GuidanceAttachment.ParentDialog = dialog;
                }

                viewModel.CurrentLearningUnit = leraningUnitViewModel;

                dialog.Title = "学习单元:" + leraningUnitViewModel.Model.Title;

                await DialogManager.ShowMetroDialogAsync(Application.Current.MainWindow as MetroWindow, dialog);
            }
            catch (Exception exception)
            {
                WhenFailed(exception);
                LogCls.WriteLog(LogCls.LogPath, "<LearningUnitMessageBoxService.Edit-02>__________" + exception.Message.ToString());
            }
            finally
            {
                _locked = false;
            }
        }
    }
}
