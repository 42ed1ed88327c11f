/*
 * Adds a list of extension folders to the partial topic view model, and makes viewing a topic
 * always allowed. Viewing passes the topic to the learning panel service's
 * UserTryLoadLearningUnit.
 */
using System.Collections.ObjectModel;
using Client.Infrastructure.ViewModel.Folder;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 课程主题（目录）
    /// </summary>
    public partial class TopicViewModel
    {
        /// <summary>
        /// 课程主题的扩展文件夹
        /// </summary>
        public ObservableCollection<ExtraFolderViewModel> ExtraFolderList { get; set; } = new ObservableCollection<ExtraFolderViewModel>();

        public override bool CanView()
        {
            return true;
        }

        public override void OnView()
        {
            _learningPanelBusinessService.UserTryLoadLearningUnit(this);
        }
    }
}
