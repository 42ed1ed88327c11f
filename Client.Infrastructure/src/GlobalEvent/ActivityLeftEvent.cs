/*
 * Prism event whose payload is an ActivityFolderViewModel, for activity left notifications.
 */
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class ActivityLeftEvent : CompositePresentationEvent<ActivityFolderViewModel>
  {
  }
}
