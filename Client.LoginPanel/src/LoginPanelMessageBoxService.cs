/*
 * Shows two MahApps Metro dialogs on the application's main window: one to update a user's info
 * for a given ReignModel, and one to register. Each public method resolves its view and view model
 * through the service locator, wires them into a dialog through the injected
 * IMetroMessageBoxService, and awaits the dialog's display. Both methods share the _locked flag,
 * so a call is skipped while an earlier call is still awaiting. Exceptions are logged and then
 * swallowed.
 */
using System;
using System.Windows;
using Client.Infrastructure.ServiceInterface;
using CommonServiceLocator;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Model.WebApi;
using PublishLogger;

namespace Client.LoginPanel
{
    public class LoginPanelMessageBoxService
    {
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        /// <summary>
        /// Shared by both public methods, so a registration request is ignored while an
        /// info-submission call is pending, and the reverse.
        /// </summary>
        private bool _locked;

        public LoginPanelMessageBoxService(IMetroMessageBoxService metroMessageBoxService)
        {
            _metroMessageBoxService = metroMessageBoxService;
        }

        /// <summary>
        /// Because the method is async void, no exception can reach the caller, so the catch below
        /// is its only handler. A call made while _locked is set returns at once and shows nothing.
        /// </summary>
        public async void ShowInfoSubmition(ReignModel reign)
        {
            if (_locked)
                return;
            _locked = true;
            try
            {
                var userInfoSubmitionMessageBox = ServiceLocator.Current.GetInstance<UserInfoSubmitionMessageBox>();
                var viewModel = ServiceLocator.Current.GetInstance<UserInfoSubmitionMessageBoxViewModel>();
                var metroDialog = _metroMessageBoxService.WireUpDialogMessgaBox(userInfoSubmitionMessageBox, viewModel);
                viewModel.HostDialog = metroDialog;
                viewModel.SetReign(reign);
                metroDialog.Title = "更新信息:";
                await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, metroDialog);
            }
            catch (Exception err)
            {
                WhenFailed(err);
                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.LoginPanelMessageBoxService.ShowInfoSubmition__________" + err.Message.ToString());
            }
            finally
            {
                // The lock is released on success and on failure alike, so one thrown exception
                // cannot leave both methods blocked.
                _locked = false;
            }
        }

        private void WhenFailed(Exception exception)
        {}

        public async void ShowRegisration(ReignModel reignModel)
        {
            if (_locked)
                return;
            _locked = true;
            try
            {
                var userRegisterationMessageBox = ServiceLocator.Current.GetInstance<UserRegisterationMessageBox>();
                var viewModel = ServiceLocator.Current.GetInstance<UserRegisterationMessageBoxViewModel>();
                var metroDialog = _metroMessageBoxService.WireUpDialogMessgaBox(userRegisterationMessageBox, viewModel);
                viewModel.HostDialog = metroDialog;
                viewModel.Model.DomainId = "13";
                metroDialog.Title = "注册:";
                await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, metroDialog);
            }
            catch (Exception err)
            {
                WhenFailed(err);
                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.LoginPanelMessageBoxService.ShowRegisration__________" + err.Message.ToString());
            }
            finally
            {
                _locked = false;
            }
        }
    }
}
