using Microsoft.Practices.Prism.Modularity;
using Unity;
using Unity.Lifetime;

namespace Client.BehaviorReporter
{
    /// <summary>
    /// Starts the reporter that sends the user's entering and leaving of courses, tabs, learning
    /// units, coursewares and activities to the behaviour collector.
    /// </summary>
    public class BehaviorReporterModule : IModule
    {
        private readonly IUnityContainer _container;

        public BehaviorReporterModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            _container.RegisterType<BehaviorReporter>(new ContainerControlledLifetimeManager());
            _container.Resolve<BehaviorReporter>();
        }
    }
}
