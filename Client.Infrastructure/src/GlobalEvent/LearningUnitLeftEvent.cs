/*
 * Prism event whose payload is a LearningUnitViewModel, for learning unit left.
 */
using Client.Infrastructure.ViewModel.Folder;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class LearningUnitLeftEvent : CompositePresentationEvent<LearningUnitViewModel>
  {
  }
}
