/*
 * Prism event whose payload is the UserInfoViewModel of the newly logged-in user.
 */
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Events;

namespace Client.Infrastructure.GlobalEvent
{
  public class NewUserLoginEvent:CompositePresentationEvent<UserInfoViewModel>
  {
  }
}
