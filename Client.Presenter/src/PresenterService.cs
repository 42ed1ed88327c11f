using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Client.Infrastructure.ViewModelInterface;

namespace Client.Presenter
{
    /// <summary>
    /// Hands files and coursewares to the presenter view models.
    /// </summary>
    public class PresenterService : IPresenterService
    {
        private readonly FilePresenterViewModel _filePresenterViewModel;
        private readonly CoursewarePresenterViewModel _coursewarePresenterViewModel;

        public PresenterService(IFilePresenterViewModel filePresenterViewModel, ICoursewarePresenterViewModel coursewarePresenterViewModel)
        {
            _filePresenterViewModel = (FilePresenterViewModel)filePresenterViewModel;
            _coursewarePresenterViewModel = (CoursewarePresenterViewModel)coursewarePresenterViewModel;
        }

        /// <summary>
        /// Opens the file in the file presenter; the caller shows the presenter window.
        /// </summary>
        public void PresentFile(FileViewModel file)
        {
            _filePresenterViewModel.OpenFile(file);
        }

        /// <summary>
        /// Loads the courseware's activities and shows the courseware window.
        /// </summary>
        public void PresentCourseware(CoursewareFolderViewModel courseware)
        {
            _coursewarePresenterViewModel.ShowCourseware(courseware);
        }

        public void SetCoursewareCurrentPresentingActivity(ActivityFolderViewModel activity)
        {
            _coursewarePresenterViewModel.CurrentAtivity = activity;
        }
    }
}
