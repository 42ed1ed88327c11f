/*
 * Code-behind for the main window. The constructor binds the shell view model, sets this window as
 * the parent for metro message boxes, sets the dialog button texts, turns off dialog animation and
 * names five XAML regions for Prism. On load it starts the auto-updater, centers the window and,
 * if a matching notice exists, shows a topmost NoticeForm at the shell's lower-right corner.
 * Closing is always cancelled and passed to the view model's OnClose.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Client.MoocApp.Properties;
using Microsoft.Practices.Prism.Regions;
using PublishLogger;

namespace Client.MoocApp
{
    public partial class MoocShell
    {
        #region Constructors
        public MoocShell(ShellViewModel viewModel, IMetroMessageBoxService metroMessageBoxService)
        {
            InitializeComponent();
            DataContext = viewModel;
            metroMessageBoxService.SetParentWindow(this);

            MetroDialogOptions.AffirmativeButtonText = "确定";
            MetroDialogOptions.NegativeButtonText = "取消";
            MetroDialogOptions.ColorScheme = MahApps.Metro.Controls.Dialogs.MetroDialogColorScheme.Theme;
            MetroDialogOptions.AnimateHide = false;
            MetroDialogOptions.AnimateShow = false;

            RegionManager.SetRegionName(ErrorReportRegion, RegionNames.ErrorReportRegion);
            RegionManager.SetRegionName(MainRegion, RegionNames.MainRegion);
            RegionManager.SetRegionName(UserControlPanel, RegionNames.UserControlPanelRegion);
            RegionManager.SetRegionName(ContextMenuRegion, RegionNames.ContextMenuRegion);
            // The message center control is registered under the chat room region's name, so views
            // meant for that region appear here.
            RegionManager.SetRegionName(MessageCenterRegion, RegionNames.ChatRoomRegion);
        }
        
        private async void MoocShell_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Not awaited; if the updater is missing or fails to start, the error is ignored.
            ExcuteAutoUpdate();
            Application.Current.MainWindow = this;

            // Centers on the primary screen, e.g. (1920 - 1024) / 2 = 448, before the notice is
            // placed at the shell's corner.
            Left = (SystemParameters.PrimaryScreenWidth - Width)/2;
            Top = (SystemParameters.PrimaryScreenHeight - Height)/2;

            //加载弹窗公告
            try
            {
                // Read off the UI thread, so a slow notice server does not freeze the shell.
                var content = await System.Threading.Tasks.Task.Factory.StartNew(() => NoticeForm.GetNotices());
                if (!string.IsNullOrEmpty(content))
                {
                    NoticeForm noticeForm = new NoticeForm();
                    // Right edges are aligned. For example, a shell with Left 448 and Width 1024
                    // and a notice 300 wide gives a notice Left of 1172.
                    noticeForm.Left = Left + Width - noticeForm.Width;
                    // Bottom edges are aligned, then the notice is moved down by half the title
                    // bar height.
                    noticeForm.Top = Top + Height - noticeForm.Height + TitlebarHeight/2;
                    noticeForm.Show();
                    noticeForm.Topmost = true;
                    noticeForm.SetNotice(content);
                }
            }
            catch (Exception ex)
            {

                // A failed notice fetch is only logged, and the shell stays open without a notice.
                LogCls.WriteLog(LogCls.LogPath,"<MoocShell.MoocShell_OnLoaded>__________" + ex.Message.ToString());
            }
        }

        private void MoocShell_OnClosing(object sender, CancelEventArgs e)
        {
            // Cancelling here keeps the window open while OnClose runs, for example while the
            // finalizers in OnCloseAffirmative finish.
            e.Cancel = true;
            ((MoocShellViewModel)DataContext).OnClose();
        }

        public void ExcuteAutoUpdate()
        {
            try
            {
                // Any failure to start is swallowed, so the shell still loads.
                Process.Start("AutoUpdate.exe");
            }
            catch
            {

            }
        }
        #endregion
    }
}
