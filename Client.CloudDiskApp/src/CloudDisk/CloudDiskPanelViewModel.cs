/*
 * Binds the cloud-disk tab to the business service. CurrentDirectory reads straight through to the
 * service, and the service's CurrentDirectoryChanged event becomes a property change so bindings
 * re-read it. LoadedCommand starts UpdateCloudDisk, and failures are collected and logged here
 * rather than rethrown.
 */
using System;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using PublishLogger;

namespace Client.CloudDisk
{
    /// <summary>
    /// The cloud-disk tab: loads the user's cloud disk when shown, and follows the directory the
    /// service shows.
    /// </summary>
    public class CloudDiskPanelViewModel : NotificationObject
    {
        private readonly ICloudDiskBusinessService _cloudDiskBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;

        public DirectoryViewModel CurrentDirectory
        {
            get { return _cloudDiskBusinessService.CurrentDirectory; }
        }

        public DelegateCommand LoadedCommand { get; set; }

        public CloudDiskPanelViewModel(ICloudDiskBusinessService cloudDiskBusinessService, IExceptionCollectingService exceptionCollectingService)
        {
            _cloudDiskBusinessService = cloudDiskBusinessService;
            _exceptionCollectingService = exceptionCollectingService;
            // Both objects are registered as shared single instances, so this handler lasts as
            // long as the service. The property has no setter, so without this handler the view
            // would never learn of a new directory.
            _cloudDiskBusinessService.CurrentDirectoryChanged += (sender, e) => RaisePropertyChanged(() => CurrentDirectory);
            LoadedCommand = new DelegateCommand(OnLoaded);
        }

        /// <summary>
        /// This is async void, so nothing upstream awaits it, and the catch below is the only place
        /// a failed load is seen.
        /// </summary>
        private async void OnLoaded()
        {
            try
            {
                await _cloudDiskBusinessService.UpdateCloudDisk();
            }
            catch (Exception e)
            {
                _exceptionCollectingService.Collect(e);
                LogCls.WriteLog(LogCls.LogPath, "<CloudDiskPanelViewModel.OnLoaded>__________" + e.Message.ToString());
            }
        }
    }
}
