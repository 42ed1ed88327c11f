/*
 * Prism event carrying a single int value to its subscribers.
 */
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class ClientNoResponseInMinutesEvent : CompositePresentationEvent<int>
  {
  }
}
