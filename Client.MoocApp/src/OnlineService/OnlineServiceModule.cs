using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Client.OnlineService
{
    /// <summary>
    /// Registers the agents that call the MOOC hub: online users of a course, and the
    /// academic-office announcements.
    /// </summary>
    public class OnlineServiceModule : IModule
    {
        private readonly IUnityContainer _container;

        public OnlineServiceModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterType<IOnlineServiceAgent, OnlineServiceAgent>(new ContainerControlledLifetimeManager());
            _container.RegisterType<ISignalRServiceAgent, SignalRServiceAgent>(new ContainerControlledLifetimeManager());
        }
    }
}
