/*
 * Prism event carrying a bool payload when the message center is invoked.
 */
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class ShowMessageCenterInvoked : CompositePresentationEvent<bool>
  {
  }
}
