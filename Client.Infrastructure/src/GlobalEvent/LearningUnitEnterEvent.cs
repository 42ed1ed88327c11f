/*
 * Prism event whose payload is a LearningUnitViewModel, published on learning unit enter.
 */
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class LearningUnitEnterEvent : CompositePresentationEvent<LearningUnitViewModel>
  {
  }
}
