/*
 * Attachment on an announcement; viewing and downloading are always allowed, without the base
 * preview URL check.
 */
namespace Client.Infrastructure.ViewModel.File
{
    public class AnnouncementAttachmentFileViewModel:AttachmentFileViewModel
    {
        public AnnouncementAttachmentFileViewModel()
        {
        }
        public override bool CanDownload()
        {
            return true;
        }
        public override bool CanView()
        {
            return true;
        }
    }
}
