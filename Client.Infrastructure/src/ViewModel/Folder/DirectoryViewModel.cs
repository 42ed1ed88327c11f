/*
 * Wraps a cloud-disk DirectoryModel as a tree node for the UI, building child directory and file
 * view models recursively through the service locator. FillWithModel, or FillWithSubItems for a
 * bare listing, rebuilds three collections. SubDirectoryList and FileList hold each kind
 * separately, and DirectoryItems holds both, directories first. Every child gets ParentDirectory
 * set to this node. GetFolderPath, IsRootDirectory and CanMoveUp follow those links up to the root
 * that ICloudDiskBusinessService holds. Entering, moving, deleting and renaming are all handed to
 * that service, which receives this node.
 */
using System;
using Client.Infrastructure.ServiceInterface;
using Model.WebApi;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ContextMenuOperationBase;
using CommonServiceLocator;

namespace Client.Infrastructure.ViewModel.Folder
{
    public class DirectoryViewModel : ContextMenuItem
    {
        private readonly ICloudDiskBusinessService _cloudDiskBusinessService;
        public DirectoryModel Model { get; set; }

        public DelegateCommand SelectDirectoryCommand { get; set; }

        public DelegateCommand EnterDirectoryCommand { get; set; }

        /// <summary>
        /// Mixed display list holding both subdirectory and file view models, typed as object so
        /// both kinds fit; it mirrors the two typed lists in insertion order.
        /// </summary>
        public ObservableCollection<Object> DirectoryItems { get; set; }

        public ObservableCollection<DirectoryViewModel> SubDirectoryList { get; set; }
        public ObservableCollection<FileViewModel> FileList { get; set; }

        public DirectoryViewModel ParentDirectory { get; set; }

        public DirectoryViewModel(
            ICloudDiskBusinessService cloudDiskBusinessService
            )
        {
            _cloudDiskBusinessService = cloudDiskBusinessService;
            this.SubDirectoryList = new ObservableCollection<DirectoryViewModel>();
            this.FileList = new ObservableCollection<FileViewModel>();
            this.DirectoryItems = new ObservableCollection<object>();
            this.EnterDirectoryCommand = new DelegateCommand(this.EnterDirectory);
        }
        
        /// <summary>
        /// Bound to EnterDirectoryCommand; it hands this node to the service as the current
        /// directory.
        /// </summary>
        void EnterDirectory()
        {
            this._cloudDiskBusinessService.SetCurrentDirectory(this);
        }

        public void MoveFileToThisDirectory(DirectoryFileViewModel file)
        {
            _cloudDiskBusinessService.MoveFileToDirectory(this, file);
        }

        public void MoveDirectoryToThisDirectory(DirectoryViewModel directory)
        {
            // The service takes the moved directory first and the target second, which is the
            // reverse of this method's viewpoint.
            _cloudDiskBusinessService.MoveDirectoryToAnotherDirectory(directory,this);
        }

        /// <summary>
        /// Same rebuild as FillWithModel, but it takes only a sub-item listing and leaves Model
        /// unchanged; a null listing leaves all three collections empty.
        /// </summary>
        public void FillWithSubItems(DirectorySubItemModel subitem)
        {
            this.SubDirectoryList.Clear();
            this.FileList.Clear();
            this.DirectoryItems.Clear();
            if (subitem!=null)
            {
                foreach (var item in subitem.SubDirectories)
                {
                    // Each child is resolved from the container so it gets its own injected
                    // service, then filled, which recurses until the whole subtree under item is
                    // built.
                    var dvm = ServiceLocator.Current.GetInstance<DirectoryViewModel>();
                    dvm.FillWithModel(item);
                    dvm.ParentDirectory = this;
                    this.SubDirectoryList.Add(dvm);
                    this.DirectoryItems.Add(dvm);
                }

                foreach (var item in subitem.Files)
                {
                    // Files are resolved as DirectoryFileViewModel and stored in the
                    // FileViewModel-typed FileList, with this node as their parent.
                    var fvm = ServiceLocator.Current.GetInstance<DirectoryFileViewModel>();
                    fvm.FillWithModel(item);
                    fvm.ParentDirectory = this;
                    this.FileList.Add(fvm);
                    this.DirectoryItems.Add(fvm);
                }
            }

            
        }

        /// <summary>
        /// model must not be null, since SubItem is read from it. A null SubItem leaves the node
        /// with no children. The old children are cleared before the rebuild, so calling this again
        /// does not duplicate them.
        /// </summary>
        public void FillWithModel(DirectoryModel model)
        {
            this.Model = model;
            this.SubDirectoryList.Clear();
            this.FileList.Clear();
            this.DirectoryItems.Clear();
            if (model.SubItem != null)
            {
                foreach (var item in model.SubItem.SubDirectories)
                {
                    var dvm = ServiceLocator.Current.GetInstance<DirectoryViewModel>();
                    dvm.FillWithModel(item);
                    dvm.ParentDirectory = this;
                    this.SubDirectoryList.Add(dvm);
                    this.DirectoryItems.Add(dvm);
                }

                foreach (var item in model.SubItem.Files)
                {
                    var fvm = ServiceLocator.Current.GetInstance<DirectoryFileViewModel>();
                    fvm.FillWithModel(item);
                    fvm.ParentDirectory = this;
                    this.FileList.Add(fvm);
                    this.DirectoryItems.Add(fvm);
                }
            }
        }

        public String DirectoryPathString
        {
            get
            {
                return GetFolderPath();
            }
        }

        /// <summary>
        /// Starts from this node's title and prepends each ancestor's title until IsRootDirectory
        /// holds. For B under A under Root, the path goes "/B/" to "/A/B/" to "/Root/A/B/". Every
        /// non-root node needs a ParentDirectory chain that reaches the root, or the loop
        /// dereferences null.
        /// </summary>
        public string GetFolderPath()
        {
            var current = this;
            string path = "/" + current.Model.Title + "/";
            while (!current.IsRootDirectory)
            {
                current = current.ParentDirectory;
                path = "/" + current.Model.Title + path;
            }
            return path;
        }

        public void Clear()
        {
        }
        /// <summary>
        /// Moving up needs a grandparent, so this is false for the root and for direct children of
        /// the root.
        /// </summary>
        public override bool CanMoveUp()
        {
            return !IsRootDirectory && !ParentDirectory.IsRootDirectory;
        }

        /// <summary>
        /// Root status is decided by comparing Model ids with the service's CloudDiskRoot. A
        /// separate view model instance with the root's id also counts as root.
        /// </summary>
        public bool IsRootDirectory
        {
            get
            {
                if (this.Model.Id == this._cloudDiskBusinessService.CloudDiskRoot.Model.Id)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The base handler runs first, then the service moves this node one level up.
        /// </summary>
        public override void OnMoveUp()
        {
            base.OnMoveUp();
            _cloudDiskBusinessService.MoveUpDirectory(this);
        }

        public override bool CanDelete()
        {
            return true;
        }

        public override void OnDelete()
        {
            base.OnDelete();
            _cloudDiskBusinessService.DeleteDirectory(this);
        }

        public override bool CanEdit()
        {
            return true;
        }

        public override void OnEdit()
        {
            base.OnEdit();
            _cloudDiskBusinessService.RenameDirectory(this);
        }

        /// <summary>
        /// Falls back to the bare prefix when Model has not been set yet.
        /// </summary>
        public override string ContextMenuTitle
        {
            get 
            {
                if (this.Model != null)
                {
                    return "网盘目录：" + this.Model.Title;
                }
                return "网盘目录：";
            }
        }

        public override string MoveUpTitle
        {
            get
            {
                return "移动到上层目录";
            }
        }
    }
}
