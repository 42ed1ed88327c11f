/*
 * Keeps one tree of directory view models and the directory on show, and sends every change
 * through one path. A move, rename or delete first shows a dialog where one is used, then hands a
 * web call to Change. Change awaits the call and rebuilds the whole tree through UpdateCloudDisk.
 * That method finds the same directory again by Id and raises CurrentDirectoryChanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Client.CloudDisk.Interface;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using CommonServiceLocator;
using MahApps.Metro.Controls.Dialogs;
using PublishLogger;

namespace Client.CloudDisk.Service
{
    /// <summary>
    /// Holds the user's cloud disk: the root with its whole tree, and the directory being shown.
    /// Every change asks the user first where needed, calls the web service, then reloads the tree
    /// and shows the same directory again (the root when that directory is gone).
    /// </summary>
    public class CloudDiskBusinessService : ICloudDiskBusinessService
    {
        private readonly ICloudDiskWebApiService _cloudDiskWebApiService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly IExceptionCollectingService _exceptionCollectingService;

        public DirectoryViewModel CloudDiskRoot { get; private set; }
        public DirectoryViewModel CurrentDirectory { get; private set; }
        public event EventHandler CurrentDirectoryChanged;

        public CloudDiskBusinessService(
            ICloudDiskWebApiService cloudDiskWebApiService,
            IMetroMessageBoxService metroMessageBoxService,
            IExceptionCollectingService exceptionCollectingService)
        {
            _cloudDiskWebApiService = cloudDiskWebApiService;
            _metroMessageBoxService = metroMessageBoxService;
            _exceptionCollectingService = exceptionCollectingService;
        }

        public async Task UpdateCloudDisk()
        {
            // The Id is taken before the reload because the old view models are discarded. The
            // directory is then found in the new tree by Id, not by reference.
            var currentId = CurrentDirectory == null ? null : CurrentDirectory.Model.Id;
            // A new root is taken from the container each time. It is published only after the web
            // call and the fill succeed, so a failed load leaves CloudDiskRoot and
            // CurrentDirectory unchanged.
            var root = ServiceLocator.Current.GetInstance<DirectoryViewModel>();
            root.FillWithModel(await _cloudDiskWebApiService.GetCloudDiskRoot());
            CloudDiskRoot = root;
            // Example: when directory "b" under the root is on show, Find returns the new "b". If
            // "b" was deleted, Find returns null and the root is shown. On the first load
            // currentId is null, so the root is shown unless some directory's Id is null.
            SetCurrentDirectory(Find(root, currentId) ?? root);
        }

        private static DirectoryViewModel Find(DirectoryViewModel directory, string id)
        {
            if (directory.Model.Id == id)
            {
                return directory;
            }
            // The search is depth first, in SubDirectoryList order. Select is lazy, so
            // FirstOrDefault stops at the first subtree that returns a match.
            return directory.SubDirectoryList.Select(sub => Find(sub, id)).FirstOrDefault(found => found != null);
        }

        public void SetCurrentDirectory(DirectoryViewModel directory)
        {
            CurrentDirectory = directory;
            // The directory itself is passed as the event sender. The null check skips raising the
            // event when nothing has subscribed.
            if (CurrentDirectoryChanged != null)
                CurrentDirectoryChanged(directory, new EventArgs());
        }

        /// <summary>
        /// Runs the change, then reloads the tree. A failure is collected and logged, and the tree
        /// is left as it was.
        /// </summary>
        private async Task Change(Func<Task> change)
        {
            try
            {
                await change();
                // A failure in this reload is caught by the same catch, after the server has
                // already applied the change.
                await UpdateCloudDisk();
            }
            catch (Exception e)
            {
                _exceptionCollectingService.Collect(e);
                LogCls.WriteLog(LogCls.LogPath, "<CloudDiskBusinessService.Change>__________" + e.Message.ToString());
            }
        }

        /// <summary>
        /// This is async void so view models can call it without awaiting. Change catches failures
        /// from both the web call and the reload.
        /// </summary>
        public async void MoveFileToDirectory(DirectoryViewModel destination, DirectoryFileViewModel file)
        {
            await Change(() => _cloudDiskWebApiService.MoveFile(file.Model.Id, destination.Model.Id));
        }

        public async void MoveDirectoryToAnotherDirectory(DirectoryViewModel source, DirectoryViewModel destination)
        {
            await Change(() => _cloudDiskWebApiService.MoveDirectory(source.Model.Id, destination.Model.Id));
        }

        public async void MoveUpDirectory(DirectoryViewModel directory)
        {
            await Change(() => _cloudDiskWebApiService.MoveUpDirectory(directory.Model.Id));
        }

        public async void MoveUpFile(DirectoryFileViewModel file)
        {
            await Change(() => _cloudDiskWebApiService.MoveUpFile(file.Model.Id));
        }

        public async void RenameDirectory(DirectoryViewModel directory)
        {
            //显示输入框，操作用户输入新的目录名称
            string newTitle =
                await _metroMessageBoxService.ShowRenameInputMessageBoxAsync(
                    string.Format("网盘目录：[{0}]", directory.Model.Title),
                    directory.Model.Title);
            // A null, empty or whitespace-only answer ends the rename with no web call.
            if (!string.IsNullOrWhiteSpace(newTitle))
            {
                await Change(() => _cloudDiskWebApiService.RenameDirectory(directory.Model.Id, newTitle));
            }
        }

        public async void DeleteDirectory(DirectoryViewModel directory)
        {
            MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                string.Format("网盘目录：{0}，您确定要这样做吗", directory.Model.Title));
            // Any result other than Affirmative leaves the directory untouched.
            if (messageDialogResult == MessageDialogResult.Affirmative)
            {
                await Change(() => _cloudDiskWebApiService.DeleteDirectory(directory.Model.Id));
            }
        }

        public async void DeleteFile(DirectoryFileViewModel file)
        {
            MessageDialogResult messageDialogResult = await _metroMessageBoxService.DeleteConfrimationMessageBoxAsync(
                string.Format("网盘文件：{0}，您确定要这样做吗", file.Model.Name));
            if (messageDialogResult == MessageDialogResult.Affirmative)
            {
                await Change(() => _cloudDiskWebApiService.DeleteFile(file.Model.Id));
            }
        }
    }
}
