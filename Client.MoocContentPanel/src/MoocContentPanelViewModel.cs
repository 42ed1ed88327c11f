/*
 * View model whose only action is to forward every arrival at its view straight to the course
 * center. It lets the region reuse the same instance for all requests and does nothing when left.
 */
using Microsoft.Practices.Prism.Regions;
using Client.Infrastructure.ServiceInterface;

namespace Client.MoocContentPanel
{
    public class MoocContentPanelViewModel : INavigationAware
    {
        readonly INavigationService _navigationService;

        public MoocContentPanelViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // This runs on every navigation here, including repeat visits.
            _navigationService.GoToCourseCenter();
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }
    }
}
