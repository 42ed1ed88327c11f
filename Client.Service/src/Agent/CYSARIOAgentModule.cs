using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Modularity;
using Unity;

namespace Client.Agent.CYSARIO
{
    /// <summary>
    /// Agent module of the CYSARIO mode: registers that mode's client configuration.
    /// </summary>
    public class CYSARIOAgentModule : IModule
    {
        private readonly IUnityContainer _container;

        public CYSARIOAgentModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterInstance<IClientConfigurationContainer>(new ClientConfigurationContainer("CYSARIO 云课堂"));
        }
    }
}
