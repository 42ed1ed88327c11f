/*
 * Media presenter unit, used in three steps. PassTargetParameter picks the source, Start assigns
 * it to the Player element and plays, and Release stops and clears it. The Play and Pause buttons
 * act on the same element between Start and Release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using CommonServiceLocator;

namespace Client.Presenter
{
    /// <summary>
    /// PpPlayer.xaml 的交互逻辑：播放视频和音频。这类文件不下载，直接按预览地址从服务器播放。
    /// </summary>
    public partial class PpPlayer : UserControl, IPresenterUnit
    {
        /// <summary>
        /// Set by PassTargetParameter and read by Start; it stays null until PassTargetParameter
        /// runs.
        /// </summary>
        private Uri _source;

        public PpPlayer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A local copy is played when there is one; otherwise the preview address, taken relative
        /// to the MOOC server.
        /// </summary>
        public void PassTargetParameter(FileViewModel fileViewModel, string filePath)
        {
            // A non-empty filePath must be an absolute path, because new Uri(string) rejects
            // relative ones. Otherwise UrlPreview is resolved against MoocWebApiBase, and an
            // absolute UrlPreview replaces the base entirely.
            _source = !string.IsNullOrEmpty(filePath)
                ? new Uri(filePath)
                : new Uri(new Uri(ServiceLocator.Current.GetInstance<IHostConfigurationService>().MoocWebApiBase), fileViewModel.Model.UrlPreview);
        }

        public void Start()
        {
            // Plays whatever source the last PassTargetParameter chose. Calling Start before it
            // assigns a null source.
            Player.Source = _source;
            Player.Play();
        }

        public void Release()
        {
            // Playback is stopped before Source is cleared, so nothing is still playing when the
            // media is detached. The cleared Source lets the element let go of the media.
            Player.Stop();
            Player.Source = null;
        }

        private void PlayOnClick(object sender, RoutedEventArgs e)
        {
            Player.Play();
        }

        private void PauseOnClick(object sender, RoutedEventArgs e)
        {
            Player.Pause();
        }
    }
}
