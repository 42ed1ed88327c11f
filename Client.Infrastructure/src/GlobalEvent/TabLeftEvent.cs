/*
 * Prism event whose payload is the TabEnum value of the tab left.
 */
using Microsoft.Practices.Prism.Events;
using Model.Behavior;

namespace Client.Infrastructure.GlobalEvent
{
  public class TabLeftEvent : CompositePresentationEvent<TabEnum>
  {
  }
}
