/*
 * Prism event whose payload is a CoursewareFolderViewModel, published on courseware left.
 */
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class CoursewareLeftEvent : CompositePresentationEvent<CoursewareFolderViewModel>
  {
  }
}
