using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Client.Agent.QUATAZA
{
    /// <summary>
    /// Agent module of the QUATAZA mode: registers that mode's client configuration.
    /// </summary>
    public class QUATAZAAgentModule : IModule
    {
        private readonly IUnityContainer _container;

        public QUATAZAAgentModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterInstance<IClientConfigurationContainer>(new ClientConfigurationContainer("QUATAZA 云课堂"));
        }
    }
}
