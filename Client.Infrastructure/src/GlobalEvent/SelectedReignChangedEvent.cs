/*
 * Prism event whose payload is the ReignViewModel now selected.
 */
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class SelectedReignChangedEvent : CompositePresentationEvent<ReignViewModel>
  {
  }
}
