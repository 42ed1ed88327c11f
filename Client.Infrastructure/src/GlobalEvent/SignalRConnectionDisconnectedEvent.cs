/*
 * Prism event with an untyped object payload for disconnection notices.
 */
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class SignalRConnectionDisconnectedEvent : CompositePresentationEvent<object>
  {
  }
}
