/*
 * Switches Prism regions to named views: the login view, whose name comes from client
 * configuration, goes into the main region, and the course center and course main page go into the
 * course content region. Every request reports to the same callback, which writes failures to the
 * log.
 */
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Regions;
using PublishLogger;

namespace Client.Service
{
    public class NavigationService:INavigationService
    {
        private readonly IRegionManager _regionManager;
        private readonly IClientConfigurationContainer _clientConfigurationContainer;

        public NavigationService(IRegionManager regionManager, IClientConfigurationContainer clientConfigurationContainer)
        {
            _regionManager = regionManager;
            _clientConfigurationContainer = clientConfigurationContainer;
        }

        public void GoToLoginWindow()
        {           
            _regionManager.Regions[RegionNames.MainRegion]
                .RequestNavigate(_clientConfigurationContainer.LoginPanelName, CallBack);
        }

        public void GoToCourseCenter()
        {
            _regionManager.Regions[RegionNames.MoocContentRegion]
                .RequestNavigate("CourseCenterPanel", CallBack);
        }

        public void GoToCourseMainPage()
        {
            _regionManager.Regions[RegionNames.MoocContentRegion]
                .RequestNavigate("CourseMainPageView", CallBack);
        }

        /// <summary>
        /// Errors are only logged and not rethrown, so callers are not told when a view failed to
        /// load; successful results need no action.
        /// </summary>
        private void CallBack(NavigationResult navigationResult)
        {
            if (navigationResult.Error!=null)
            {
                 LogCls.WriteLog(LogCls.LogPath, "NavigationService__________" + navigationResult.Error.ToString());
            }           
        }
    }
}
