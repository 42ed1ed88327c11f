using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 打开文件预览和课件
    /// </summary>
    public interface IPresenterService
    {
        void PresentFile(FileViewModel file);
        void PresentCourseware(CoursewareFolderViewModel courseware);
        void SetCoursewareCurrentPresentingActivity(ActivityFolderViewModel activity);
    }
}
