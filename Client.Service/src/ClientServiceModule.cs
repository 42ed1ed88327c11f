/*
 * Sets up the client service layer when the module starts. Initialize attaches two views to named
 * Prism regions and maps service interfaces to their implementations in the Unity container. Most
 * registrations use ContainerControlledLifetimeManager, so the container builds one instance on
 * the first resolve and gives that same instance to every later consumer. State held by those
 * services, such as the token service's HTTP client and hub connection, is therefore shared by all
 * of them. The mappings exist only after Initialize has run, so any resolve that depends on them
 * must come after module initialization.
 */
namespace Client.Service
{
    using Client.Infrastructure;
    using Client.Infrastructure.ServiceInterface;
    using Client.Infrastructure.ViewModelInterface;

    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Regions;
    using Unity;
    using Unity.Lifetime;

    public class ClientServiceModule : IModule
    {
        private readonly IRegionManager _regionManager;

        private readonly IUnityContainer _container;

        public ClientServiceModule(IRegionManager regionManager, IUnityContainer container)
        {
            _regionManager = regionManager;
            _container = container;
        }

        public void Initialize()
        {
            // Registering by type delays creating the view until the region is built. The view is
            // then created through the container, so it gets the lifetime registered below.
            _regionManager.RegisterViewWithRegion(RegionNames.ErrorReportRegion, typeof(ClientErrorReporter));
            _regionManager.RegisterViewWithRegion(RegionNames.ContextMenuRegion, typeof(ContextMenu));

            _container.RegisterType<IClientReportingService, ClientReportingService>(
                new ContainerControlledLifetimeManager());
            // The error reporter shown in ErrorReportRegion is the one ClientReportingService reports to.
            _container.RegisterType<ClientErrorReporter>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IContextMenuViewModel, ContextMenuViewModel>(
                new ContainerControlledLifetimeManager());

            _container.RegisterType<IFileRepositoryService, FileRepositoryService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IDirectoryConstantService, DirectoryConstantService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IFileDownloadService, FileDownloadService>(new ContainerControlledLifetimeManager());

            _container.RegisterType<IFileDownloadService, FileDownloadService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IClientTokenService, ClientTokenService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IHostConfigurationService, HostConfigurationService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IClientUserNameTokenLoader, ClientUserNameTokenLoader>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<INavigationService, NavigationService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IMetroMessageBoxService, MetroMessageBoxService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IAttachmentWebApiService, AttachmentWebApiService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IOuterBrowserUtility, OuterBrowserUtility>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IExceptionCollectingService, ExceptionCollectingService>(
                new ContainerControlledLifetimeManager());
            _container.RegisterType<IExporter, FileExporter>(new ContainerControlledLifetimeManager());

            // No lifetime manager is given here or for the image download service, so each resolve
            // of these two types builds a new instance, unlike the view model registered between
            // them.
            _container.RegisterType<ClientFileUploadMessageBox>();
            _container.RegisterType<ClientFileUploadMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<IImageDownloadService, ImageDownloadService>();
        }
    }
}
