// Stands in for Prism 4: Microsoft.Practices.Prism.UnityExtensions (UnityBootstrapper).
using System;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Unity;

namespace Microsoft.Practices.Prism.UnityExtensions
{
    /// <summary>
    /// Starts the application. Run: logger; CreateModuleCatalog, ConfigureModuleCatalog; a new UnityContainer with
    /// the framework's pieces registered; ConfigureServiceLocator; CreateShell; the region manager attached to the
    /// shell; InitializeShell; then the modules (each module is initialized once, even when a subclass ran the
    /// module manager earlier).
    /// </summary>
    public abstract class UnityBootstrapper
    {
        private ILoggerFacade _logger;

        protected IModuleCatalog ModuleCatalog { get; private set; }

        protected IUnityContainer Container { get; private set; }

        protected DependencyObject Shell { get; private set; }

        public void Run()
        {
            Run(true);
        }

        /// <summary>
        /// Runs the start-up. With runWithDefaultConfiguration false, only the container itself, the logger and the
        /// module catalog are registered: no module manager, event aggregator or region manager.
        /// </summary>
        public void Run(bool runWithDefaultConfiguration)
        {
            _logger = new TextLogger();
            ModuleCatalog = CreateModuleCatalog();
            if (ModuleCatalog == null)
                throw new InvalidOperationException("CreateModuleCatalog returned no module catalog.");
            ConfigureModuleCatalog();

            Container = new UnityContainer();
            ConfigureContainer(runWithDefaultConfiguration);
            ConfigureServiceLocator();
            _logger.Log("Container and service locator configured.", Category.Debug, Priority.Low);

            Shell = CreateShell();
            if (Shell != null)
            {
                if (Container.IsRegistered<IRegionManager>())
                    RegionManager.SetRegionManager(Shell, Container.Resolve<IRegionManager>());
                InitializeShell();
            }

            if (Container.IsRegistered<IModuleManager>())
                Container.Resolve<IModuleManager>().Run();
            _logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        /// <summary>Points ServiceLocator.Current at the container.</summary>
        protected virtual void ConfigureServiceLocator()
        {
            var locator = new UnityServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => locator);
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        private void ConfigureContainer(bool runWithDefaultConfiguration)
        {
            // Unity 5 resolves IUnityContainer to the container itself.
            Container.RegisterInstance<ILoggerFacade>(_logger);
            Container.RegisterInstance<IModuleCatalog>(ModuleCatalog);
            if (!runWithDefaultConfiguration)
                return;
            Container.RegisterInstance<IModuleManager>(new ModuleManager(ModuleCatalog, Container, _logger));
            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            var regionManager = new RegionManager();
            Container.RegisterInstance<IRegionManager>(regionManager);
            RegionManager.UseAsDefault(regionManager);
        }
    }
}
