/*
 * Abstract base for folder view models: each holds a FolderModel, and concrete subclasses must
 * implement FillWithModel.
 */
using Client.Infrastructure.ContextMenuOperationBase;
using Client.Infrastructure.ViewModel.File;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel.Folder
{
    public abstract class FolderViewModel:ContextMenuItem
    {
        public abstract void FillWithModel(FolderModel model);
        public FolderModel Model { get; set; }
    }
}
