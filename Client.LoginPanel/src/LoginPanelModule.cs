/*
 * Sets up the login module when Prism initializes it: views go into named regions and the module's
 * services go into the Unity container. The login panel placed in the main region is chosen at run
 * time by name from client configuration, picking one of the two named ILoginPanel registrations
 * below. Every type is registered with a container-controlled lifetime, so each resolves to a
 * single shared instance per container.
 */
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.LoginPanel.Interface;
using Client.LoginPanel.Service;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;

namespace Client.LoginPanel
{
    public class LoginPanelModule : IModule
    {
        #region Fileds

        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;
        private readonly IClientConfigurationContainer _clientConfigurationContainer;

        #endregion

        #region Constructors

        /// <summary>
        /// Prism builds the module through the container, which supplies the region manager, the
        /// container itself and the configuration holder.
        /// </summary>
        public LoginPanelModule(IRegionManager regionManager, IUnityContainer container,
            IClientConfigurationContainer clientConfigurationContainer)
        {
            _regionManager = regionManager;
            _container = container;
            _clientConfigurationContainer = clientConfigurationContainer;
        }

        #endregion



        #region IModule Members

        public void Initialize()
        {
            _regionManager.RegisterViewWithRegion(RegionNames.UserControlPanelRegion, typeof (UserControlPanel));
            _regionManager.RegisterViewWithRegion(RegionNames.MainRegion, typeof(WelcomeWindow));
            // The factory lambda delays resolution until the region asks for the view, so it does
            // not need the named ILoginPanel registrations further down to exist at this point.
            _regionManager.RegisterViewWithRegion(RegionNames.MainRegion,
                () => ServiceLocator.Current.GetInstance<ILoginPanel>(_clientConfigurationContainer.LoginPanelName));

            _container.RegisterType<IClientAnnouncementService, ClientAnnouncementService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILoginBusinessService, LoginBusinessService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ILoginWebApiService, LoginWebApiService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IReignWebService, ReignWebService>(new ContainerControlledLifetimeManager());
            // The names here must equal a value of LoginPanelName, or the lookup in the factory
            // above fails.
            _container.RegisterType<ILoginPanel, ReignLoginPanel>("ReignLoginPanel", new ContainerControlledLifetimeManager());
            _container.RegisterType<ILoginPanel, LoginPanel>("LoginPanel", new ContainerControlledLifetimeManager());

            // One WelcomeWindow and one view model instance per container, so every resolution
            // shares the same state.
            _container.RegisterType<WelcomeWindow>(new ContainerControlledLifetimeManager());
            _container.RegisterType<LoginPanelViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<WelcomeWindowViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<LoginPanelMessageBoxService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<UserInfoSubmitionMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<UserRegisterationMessageBoxViewModel>(new ContainerControlledLifetimeManager());

            // Named, so it can sit beside other IFinalizer registrations made under different
            // names.
            _container.RegisterType<IFinalizer, SignalRFinalizer>("SignalRFinalizer", new ContainerControlledLifetimeManager());
        }

        #endregion
    }
}
