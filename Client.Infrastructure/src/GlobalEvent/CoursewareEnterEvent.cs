/*
 * Prism event whose payload is a CoursewareFolderViewModel, published on courseware enter.
 */
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
    public class CoursewareEnterEvent : CompositePresentationEvent<CoursewareFolderViewModel>
    {
    }
}
