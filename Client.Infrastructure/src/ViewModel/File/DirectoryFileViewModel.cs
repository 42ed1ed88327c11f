/*
 * View model for a cloud disk file placed under a parent DirectoryViewModel. Delete and move-up
 * run the base handling first and then pass this file to the cloud disk service. Move-up is
 * offered only when the parent is not the disk root, compared by model Id. Downloading needs a
 * passing preview URL check, and opening the context menu also copies the preview URL to the
 * clipboard. PreviewableFileViewModel adds nothing to FileViewModel.
 */
using System;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Commands;
using Model;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.File
{
    using System.Windows;
    using PublishLogger;

    public class DirectoryFileViewModel : FileViewModel
    {
        private readonly ICloudDiskBusinessService _cloudDiskBusinessService;

        /// <summary>
        /// Must be set before CanMoveUp is asked, since IsParentTheRoot reads its Model.Id.
        /// </summary>
        public DirectoryViewModel ParentDirectory { get; set; }
        public DirectoryFileViewModel(ICloudDiskBusinessService cloudDiskBusinessService)
        {
            _cloudDiskBusinessService = cloudDiskBusinessService;
        }

        public void FillWithModel(FileModel fm)
        {
            Model = fm;
        }

        public override void OpenContextMenu()
        {
            base.OpenContextMenu();
            try
            {
                // A failure here, such as a null UrlPreview, is only logged; the base menu
                // handling has already run.
                Clipboard.SetText(Model.UrlPreview);

            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModel.File.DirectoryFileViewModel.OpenContextMenu__________" + ex.Message.ToString());
            }
        }


        public override bool CanDownload()
        {
            if (IsPassCheck())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool CanDelete()
        {
            return true;
        }

        public override void OnDelete()
        {
            base.OnDelete();
            _cloudDiskBusinessService.DeleteFile(this);
        }

        public override void OnMoveUp()
        {
            base.OnMoveUp();
            _cloudDiskBusinessService.MoveUpFile(this);
        }

        public override bool CanMoveUp()
        {
            return !IsParentTheRoot();
        }

        private bool IsParentTheRoot()
        {
            return _cloudDiskBusinessService.CloudDiskRoot.Model.Id == ParentDirectory.Model.Id;
        }

        public override string MoveUpTitle
        {
            get { return "移动到上层目录"; }
        }
    }

    public class PreviewableFileViewModel : FileViewModel
    {

    }
}
