/*
 * Models an extension folder under a learning unit as a tree. Each folder holds child folders and
 * files in their own typed lists, and also both together in FolderItems for a mixed view.
 * FillWithModel and FillWithSubItems rebuild all three lists, creating children through the
 * service locator and recursing into child folders, so a whole subtree is built in one call. Each
 * child gets this folder as its parent and copies ParentLearningUnit, so that value must be set
 * before filling. View, delete, rename and add-file actions are handed to the learning panel
 * service, and delete and edit are allowed only for roles above assistant.
 */
using System.Collections.ObjectModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using Model.WebApi;
using Client.Infrastructure.ViewModel.Folder;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 主题的扩展文件夹
    /// </summary>
    public class ExtraFolderViewModel : FolderViewModel
    {
        /// <summary>
        /// 当前课程业务管理
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// 学习面板业务
        /// </summary>
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        /// <summary>
        /// 父扩展文件夹
        /// </summary>
        public ExtraFolderViewModel ParentExtraFolder { get; set; }

        /// <summary>
        /// 扩展文件夹集合
        /// </summary>
        public ObservableCollection<ExtraFolderViewModel> SubFolderList { get; set; }

        /// <summary>
        /// 扩展文件夹中的文件集合
        /// </summary>
        public ObservableCollection<FileViewModel> FileList { get; set; }

        /// <summary>
        /// 文件夹中的所有项目集合
        /// </summary>
        public ObservableCollection<object> FolderItems { get; set; } 

        /// <summary>
        /// 分配初始化
        /// </summary>
        /// <param name="courseCenterBusinessService"></param>
        /// <param name="learningPanelBusinessService"></param>
        public ExtraFolderViewModel(ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;
            SubFolderList = new ObservableCollection<ExtraFolderViewModel>();
            FileList = new ObservableCollection<FileViewModel>();
            FolderItems = new ObservableCollection<object>();

            FolderDropCommand = new DelegateCommand(FolderDrop);
        }

        /// <summary>
        /// 文件夹拖放事件
        /// </summary>
        private void FolderDrop()
        {
        }

        /// <summary>
        /// 使用子项初始化
        /// </summary>
        /// <param name="subitem"></param>
        public void FillWithSubItems(FolderSubItemModel subitem)
        {
            // 清理数据
            SubFolderList.Clear();
            FileList.Clear();
            FolderItems.Clear();

            // 添加数据
            if (subitem != null)
            {
                // Folders are added before files, so FolderItems lists all subfolders first and
                // then all files, each in model order.
                foreach (var subFolder in subitem.SubFolders)
                {
                    var subfolder = ServiceLocator.Current.GetInstance<ExtraFolderViewModel>();
                    subfolder.ParentExtraFolder = this;
                    // The links are set before the child's FillWithModel so the child can pass
                    // ParentLearningUnit on to its own children during the recursive fill.
                    subfolder.ParentLearningUnit = ParentLearningUnit;
                    subfolder.FillWithModel(subFolder);
                    SubFolderList.Add(subfolder);
                    FolderItems.Add(subfolder);
                }

                foreach (var file in subitem.Files)
                {
                    var fil = ServiceLocator.Current.GetInstance<ExtraFolderFileViewModel>();
                    // For files the model is copied first and the links afterwards; a file fill
                    // only stores the model, so this order changes nothing.
                    fil.FillWithModel(file);
                    fil.ParentExtraFolder = this;
                    fil.ParentLearningUnit = ParentLearningUnit;
                    FileList.Add(fil);
                    FolderItems.Add(fil);
                }
            }
        }

        /// <summary>
        /// 使用业务模型初始化
        /// </summary>
        public override sealed void FillWithModel(FolderModel model)
        {
            // Model is read here, so it must not be null; a null SubItem just leaves all three
            // lists empty.
            Model = model;

            SubFolderList.Clear();
            FileList.Clear();
            FolderItems.Clear();

            if (model.SubItem != null)
            {
                foreach (var subFolder in model.SubItem.SubFolders)
                {
                    var subfolder = ServiceLocator.Current.GetInstance<ExtraFolderViewModel>();
                    subfolder.ParentExtraFolder = this;
                    subfolder.ParentLearningUnit = ParentLearningUnit;
                    subfolder.FillWithModel(subFolder);
                    SubFolderList.Add(subfolder);
                    FolderItems.Add(subfolder);
                }
            }

            if (model.SubItem != null)
            {
                foreach (var file in model.SubItem.Files)
                {
                    var fil = ServiceLocator.Current.GetInstance<ExtraFolderFileViewModel>();
                    fil.FillWithModel(file);
                    fil.ParentExtraFolder = this;
                    fil.ParentLearningUnit = ParentLearningUnit;
                    FileList.Add(fil);
                    FolderItems.Add(fil);
                }
            }
        }

        /// <summary>
        /// 文件夹拖动事件
        /// </summary>
        public DelegateCommand FolderDropCommand { get; set; }

        public override bool CanView()
        {
            // Viewing is allowed for every role.
            return true;
        }

        /// <summary>
        /// 双击展示集合
        /// </summary>
        public override void OnView()
        {
            // The service decides whether this folder becomes the current extension folder.
            _learningPanelBusinessService.UserTrySetCurrentExtendFolder(this);
        }

        public override string ContextMenuTitle
        {
            get
            {
                // With no model yet, the title shows the prefix alone.
                return Model != null ? "扩展资源文件夹：" + Model.Title : "扩展资源文件夹：";
            }
        }

        /// <summary>
        /// 扩展文件夹所属的学习单元
        /// </summary>
        public LearningUnitViewModel ParentLearningUnit { get; set; }

        public override bool CanDelete()
        {
            // CurrentCourse is read without a null check, so a current course must be set whenever
            // the menu asks.
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanEdit()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnDelete()
        {
            // The base handling runs first, then the service removes the folder.
            base.OnDelete();
            this._learningPanelBusinessService.DeleteExtendFolder(this);
        }

        public override void OnEdit()
        {
            base.OnEdit();
            this._learningPanelBusinessService.RenameExtendFolder(this);
        }

        public void AddFileToThisFolder(FileModel fileModel)
        {
            // Only the service is called; this folder's lists are not touched here.
            _learningPanelBusinessService.AddFileToThisExtraFolder(this, fileModel);
        }
    }
}
