/*
 * Attachment on an assignment; downloading is always allowed. Viewing keeps the base rule, which
 * needs a usable preview URL, and deleting keeps the inherited rule.
 */
namespace Client.Infrastructure.ViewModel.File
{
    using Client.Infrastructure.ServiceInterface;

    public class AssignmentAttachmentFileViewModel : AttachmentFileViewModel
    {
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        public AssignmentAttachmentFileViewModel(ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
        }

        public override bool CanDownload()
        {
            return true;
        }
    }

}
