using Client.CloudDisk;
using Client.CloudDisk.Interface;
using Client.CloudDisk.Service;
using Client.Infrastructure.ServiceInterface;
using Unity;
using Unity.Lifetime;

namespace Client.Tests.Harness
{
    public partial class ClientHost
    {
        /// <summary>
        /// CloudDiskModule's registrations without its view (CloudContentPanelModule registers
        /// only the content panel, a view).
        /// </summary>
        partial void RegisterCloudDisk(IUnityContainer c)
        {
            c.RegisterType<CloudDiskPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICloudDiskBusinessService, CloudDiskBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ICloudDiskWebApiService, CloudDiskWebApiService>(new ContainerControlledLifetimeManager());
        }
    }
}
