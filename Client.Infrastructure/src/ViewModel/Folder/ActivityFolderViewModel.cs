/*
 * Represents one learning activity as a folder whose files are child view models, and forwards
 * each context menu action to the learning panel service with itself as the argument.
 * ActivityFiles starts empty and stays so until FillWithModel runs; ContextMenuTitle gives a bare
 * label while Model is null. The four permission checks read CurrentCourse from the course center
 * service, so a current course must be set before they are asked.
 */
using System.Collections.ObjectModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using Model;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.Folder
{
    public class ActivityFolderViewModel : FolderViewModel
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;

        public CoursewareFolderViewModel ParentCoursewareFolder { get; set; }
        public DelegateCommand SetCoursewareCurrentPresentingActivityCommand { get; set; }
        public ObservableCollection<FileViewModel> ActivityFiles { get; set; }

        public ActivityFolderViewModel(ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;
            // The collection is created once here and later only cleared, so views bound to it
            // stay attached when FillWithModel runs again.
            ActivityFiles = new ObservableCollection<FileViewModel>();
            SetCoursewareCurrentPresentingActivityCommand = new DelegateCommand(SetCoursewareCurrentPresentingActivity);
        }

        private void SetCoursewareCurrentPresentingActivity()
        {
            // The presenter service gets this whole view model, not just its model, as the
            // activity the courseware is presenting.
            ServiceLocator.Current.GetInstance<IPresenterService>().SetCoursewareCurrentPresentingActivity(this);
        }

        /// <summary>
        /// The collection is cleared and then rebuilt, so calling this again replaces the files
        /// instead of adding them twice. Each file comes from the service locator and gets a back
        /// reference to this folder.
        /// </summary>
        public override void FillWithModel(FolderModel model)
        {
            Model = model;
            ActivityFiles.Clear();
            // model.SubItem and its Files must not be null, or this loop throws.
            foreach (var fileModel in model.SubItem.Files)
            {
                // Resolving through the locator gives the file view model the course center and
                // learning panel services that its constructor needs.
                var fileViewModel = ServiceLocator.Current
                                                  .GetInstance<ActivityFileViewModel>();
                fileViewModel.FillWithModel(fileModel);
                // This back reference lets each file reach the activity that holds it.
                fileViewModel.ParentActivityFolder = this;
                ActivityFiles.Add(fileViewModel);               
            }
        }

        public override string ContextMenuTitle
        {
            get
            {
                if (Model != null)
                {
                    // For example, a model titled "Week 1" gives "学习活动：Week 1".
                    return "学习活动：" + Model.Title;
                }
                
                return "学习活动：";
            }
        }

        /// <summary>
        /// Deleting, moving and editing all need the assistant-or-above role in the current course.
        /// </summary>
        public override bool CanDelete()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanMoveDown()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanMoveUp()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override bool CanEdit()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        /// <summary>
        /// Each action here runs the base handler first and then hands this view model to the
        /// learning panel service, which makes the actual change.
        /// </summary>
        public override void OnDelete()
        {
            base.OnDelete();
            _learningPanelBusinessService.DeleteActivity(this);
        }

        public override void OnMoveDown()
        {
            base.OnMoveDown();
            _learningPanelBusinessService.MoveDownActivity(this);
        }

        public override void OnMoveUp()
        {
            base.OnMoveUp();
            _learningPanelBusinessService.MoveUpActivity(this);
        }

        public override void OnEdit()
        {
            base.OnEdit();
            _learningPanelBusinessService.RenameActivity(this);
        }

        public void AddFileToThisFolder(FileModel fileModel)
        {
            // ActivityFiles is not changed here. The service gets this folder together with the
            // new file model.
            this._learningPanelBusinessService.AddFileToThisActivity(this, fileModel);
        }
    }
}
