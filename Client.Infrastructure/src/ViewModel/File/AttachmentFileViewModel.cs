/*
 * Shared base for attachment file view models; FillWithModel stores the given FileModel as Model.
 */
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.File
{
    public abstract class AttachmentFileViewModel:FileViewModel
    {
        public void FillWithModel(FileModel fileModel)
        {
            Model = fileModel;
        }
    }
}
