using Client.Infrastructure.ViewInterface;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Client.CloudContentPanel
{
    /// <summary>
    /// Prism module of the cloud-disk client's content panel, the view the login navigates
    /// MainRegion to.
    /// </summary>
    public class CloudContentPanelModule : IModule
    {
        private readonly IUnityContainer _container;

        public CloudContentPanelModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // The login reads the panel's rules through IContentPanel, then navigates to its full
            // type name: both give the one panel.
            _container.RegisterType<IContentPanel, CloudContentPanel>(new ContainerControlledLifetimeManager());
            _container.RegisterFactory<object>(typeof(CloudContentPanel).FullName, c => c.Resolve<IContentPanel>());
        }
    }
}
