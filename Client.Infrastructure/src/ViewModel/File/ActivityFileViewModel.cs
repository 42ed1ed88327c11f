/*
 * View model for a file inside an activity folder of the current course. Download and delete
 * rights come from the current course's role flags: download for users above student, delete for
 * users above assistant. Deleting runs the base handling first and then asks the learning panel
 * service to remove this file.
 */
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using Model;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.File
{
    public class ActivityFileViewModel:FileViewModel
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;
        public ActivityFolderViewModel ParentActivityFolder { get; set; }

        public ActivityFileViewModel(ICourseCenterBusinessService courseCenterBusinessService, ILearningPanelBusinessService learningPanelBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
            _learningPanelBusinessService = learningPanelBusinessService;
        }

        public void FillWithModel(FileModel file)
        {
            Model = file;
        }

        public override bool CanDownload()
        {
            // CurrentCourse must be set, and the flag is read on each call, so the answer follows
            // the current course.
            return _courseCenterBusinessService.CurrentCourse.IsAboveStudent;
        }

        public override bool CanDelete()
        {
            return _courseCenterBusinessService.CurrentCourse.IsAboveAssistant;
        }

        public override void OnDelete()
        {
            base.OnDelete();
            _learningPanelBusinessService.DeleteActivityFolderFile(this);
        }
    }
}
