/*
 * Shows a Flash movie in a player control that is created only when the View button is clicked,
 * not when the unit is started. Either PassTargetParameter overload stores the file path, which
 * the click handler later assigns as the movie. Release stops, unloads and disposes the player,
 * and Record uses it, so a recorded unit stops playback. Start and Resume do nothing, so playback
 * begins only on the click.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism;

using PublishLogger;
using Client.Infrastructure.ServiceInterface;

namespace Client.Presenter
{
    /// <summary>
    /// FlashPresenter.xaml 的交互逻辑
    /// </summary>
    public partial class FlashPresenter : UserControl,IPresenterUnit
    {
        #region Fields
      
        /// <summary>
        /// Stays null until View_OnClick runs, which is why Release checks it before use.
        /// </summary>
        private AxShockwaveFlashObjects.AxShockwaveFlash _flashPlayer;
        private string FilePath { get; set; }
        #endregion
        #region Ctor
        public FlashPresenter()
        {
            InitializeComponent();
        }

        #endregion

        #region IPresenterUnit
        public UriQuery Query { get; set; }
        public void PassTargetParameter(UriQuery query)
        {
            // Reads the "FilePath" entry from the query. The Query property is not set here.
            FilePath = query["FilePath"];
        }

        public void PassTargetParameter(Infrastructure.ViewModel.File.FileViewModel fileViewModel, string filePath)
        {
            FilePath = filePath;
        }
        public void Start()
        {

        }

        public void Record()
        {
            Release();
        }

        public void Resume()
        {
        }
        public  void Release()
        {
            try
            {
                // Null when the View button was never clicked; Release then does nothing.
                if (_flashPlayer!=null)
                {
                    _flashPlayer.Stop();
                    // The movie is cleared before Dispose so the content is unloaded first.
                    _flashPlayer.Movie = null;
                    _flashPlayer.Dispose();
                }
            }
            catch (Exception exp)
            {
                // Errors are logged and not rethrown, so callers that release this unit keep
                // running.
                LogCls.WriteLog(LogCls.LogPath, "<FlashPresenter.Release>__________" + exp.Message.ToString());          
            }
        }
        #endregion
        private void View_OnClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                MediaBorder.Visibility = System.Windows.Visibility.Visible;
                Header.Visibility = System.Windows.Visibility.Collapsed;
                _flashPlayer = new AxShockwaveFlashObjects.AxShockwaveFlash();
                ((ISupportInitialize)(this._flashPlayer)).BeginInit();
                FlashPlayerHost.Child = _flashPlayer;
                ((ISupportInitialize)(this._flashPlayer)).EndInit();
                // The movie is loaded only while this control is visible; otherwise the new player
                // is released at once.
                if (IsVisible == true)
                {
                    _flashPlayer.Movie = FilePath;
                }
                else
                {
                    Release();
                }
            }
            catch (COMException)
            {
                // A COMException here is treated as a missing player: a message dialog is shown,
                // the error is logged and it is then rethrown.
                DialogManager.ShowMessageAsync((MetroWindow)System.Windows.Application.Current.MainWindow, "错误", "您好象没有安装Adobe Flash Player，看不了Flash动画");
                LogCls.WriteLog(LogCls.LogPath, "<FlashPresenter.View_OnClick>__________");
                throw;
            }
        }
    }
}
