/*
 * Prism event carrying a string payload to subscribers on tab navigation.
 */
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class NavigatedToTabEvent : CompositePresentationEvent<string>
  {
  }
}
