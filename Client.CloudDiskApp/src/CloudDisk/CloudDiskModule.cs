using Client.CloudDisk.Interface;
using Client.CloudDisk.Service;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Lifetime;

namespace Client.CloudDisk
{
    /// <summary>
    /// Prism module of the cloud-disk folders: the cloud-disk tab in the content panel's region,
    /// its view model and the services the directory and file view models call.
    /// </summary>
    public class CloudDiskModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;

        public CloudDiskModule(IRegionManager regionManager, IUnityContainer container)
        {
            _regionManager = regionManager;
            _container = container;
        }

        public void Initialize()
        {
            _regionManager.RegisterViewWithRegion(RegionNames.CloudDiskContentRegion, typeof(CloudDiskPanel));
            _container.RegisterType<CloudDiskPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterType<CloudDiskPanelViewModel>(new ContainerControlledLifetimeManager());

            _container.RegisterType<ICloudDiskBusinessService, CloudDiskBusinessService>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ICloudDiskWebApiService, CloudDiskWebApiService>(new ContainerControlledLifetimeManager());
        }
    }
}
