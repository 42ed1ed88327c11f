/*
 * Represents one file inside an extension folder and keeps links to its parent folder and learning
 * unit. Role checks come from the current course: roles above student may download and roles above
 * assistant may delete. Deleting runs the base handling and then asks the learning panel service
 * to remove the file. FillWithModel only stores the file model, so the folder that creates the
 * file sets its links.
 */
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.File
{
    /// <summary>
    /// 扩展文件夹的文件项的model
    /// </summary>
    public class ExtraFolderFileViewModel : FileViewModel
    {
        /// <summary>
        /// 课程业务管理
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// 学习面板业务
        /// </summary>
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        /// <summary>
        /// 扩展文件夹的文件项的model构造
        /// </summary>
        public ExtraFolderFileViewModel(ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;
        }

        /// <summary>
        /// 扩展文件夹
        /// </summary>
        public ExtraFolderViewModel ParentExtraFolder { get; set; }

        /// <summary>
        /// 学习单元
        /// </summary>
        public Folder.LearningUnitViewModel ParentLearningUnit { get; set; }

        /// <summary>
        /// 已经可以下载
        /// </summary>
        /// <returns></returns>
        public override bool CanDownload()
        {
            // CurrentCourse is read without a null check, so a current course must exist when this
            // is asked.
            return _courseCenterBusinessService.CurrentCourse.IsAboveStudent;
        }

        public override bool CanDelete()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnDelete()
        {
            base.OnDelete();
            this._learningPanelBusinessService.DeleteExtraFolderFile(this);
        }

        /// <summary>
        /// 使用业务模型初始化
        /// </summary>
        public void FillWithModel(FileModel file)
        {
           Model = file;
        }
    }
}
