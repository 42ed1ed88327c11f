/*
 * Prism event whose payload is the CourseViewModel of the course left.
 */
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class CourseLeftEvent : CompositePresentationEvent<CourseViewModel>
  {
  }
}
