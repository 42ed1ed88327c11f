/*
 * Attachment on an assignment submission; deleting and downloading are always allowed, while
 * viewing keeps the base preview URL check.
 */
namespace Client.Infrastructure.ViewModel.File
{
    public class AssignmentSubmitionAttachmentFileViewModel : AttachmentFileViewModel
    {
        public override bool CanDelete()
        {
            return true;
        }

        public override bool CanDownload()
        {
            return true;
        }
    }
}
