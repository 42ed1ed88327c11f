/*
 * Builds the client on Prism with Unity. The catalog gets one agent module chosen by the mode
 * string, plus a fixed list of feature modules. The module manager runs while the service locator
 * is configured, so registrations such as BootStrapperModule's shell view model exist before
 * CreateShell resolves the window. CreateShell then stores the client version, attaches the region
 * manager and returns the shell, which InitializeShell makes the main window and shows.
 */
using System;
using System.Windows;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Unity;
using Unity.Lifetime;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.UnityExtensions;
using Client.Infrastructure.Utilities;
using PublishLogger;

namespace Client.CloudDiskApp
{
    public class BootStrapperModule : IModule
    {
        private readonly IUnityContainer _container;

        public BootStrapperModule(IUnityContainer container)
        {
            _container = container;
        }

        public void Initialize()
        {
            // One CloudDiskShellViewModel per container, so the shell and any later resolve of
            // ShellViewModel share the same instance.
            _container.RegisterType<ShellViewModel, CloudDiskShellViewModel>(new ContainerControlledLifetimeManager());
        }
    }

    public class CloudDiskBootStrapper : UnityBootstrapper
    {
        public string ClientVersion { get; set; }

        public string Mode { get; set; }

        protected override DependencyObject CreateShell()
        {
            // The shell's view model and CurrentVersion below read this static back, so set it first.
            AppConfigurationManager.ClientVersion = ClientVersion;
            var shell = ServiceLocator.Current.GetInstance<CloudDiskShell>();
            RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
            // The shell's constructor sets DataContext to the injected ShellViewModel, so this
            // cast reads that same instance.
            var shellViewModel = (ShellViewModel)shell.DataContext;
            shellViewModel.CurrentVersion = AppConfigurationManager.ClientVersion;
            return shell;
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();
            // Shell holds the object CreateShell returned; MainWindow is set before Show so the
            // application tracks this window as its main one.
            Application.Current.MainWindow = (CloudDiskShell)Shell;
            Application.Current.MainWindow.Show();
            TaskUtility.TaskExt();
        }

        protected override IModuleCatalog CreateModuleCatalog()
        {
            // InjectModule adds its entries to the catalog returned here.
            return new AggregateModuleCatalog();
        }

        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();
            // Parsing ignores case. A null, empty or unknown Mode falls back to DESIGN. A numeric
            // string still parses even when it matches no member, and then no agent module is
            // added.
            if (!Enum.TryParse<ClientMode>(Mode, true, out AppConfigurationManager.Mode))
            {
                AppConfigurationManager.Mode = ClientMode.DESIGN;
            }

            // Exactly one agent module is added per named mode. DESIGN loads the same agent module
            // as QUATAZA.
            switch (AppConfigurationManager.Mode)
            {
                case ClientMode.CYSARIO:
                    InjectModule(typeof(Agent.CYSARIO.CYSARIOAgentModule));
                    break;
                case ClientMode.QUATAZA:
                    InjectModule(typeof(Agent.QUATAZA.QUATAZAAgentModule));
                    break;
                case ClientMode.DESIGN:
                    InjectModule(typeof(Agent.QUATAZA.QUATAZAAgentModule));
                    break;
            }

            // Registers BootStrapperModule, whose Initialize maps ShellViewModel to the cloud disk
            // view model.
            InjectModule(typeof(BootStrapperModule));

            InjectModule(typeof(Service.ClientServiceModule));
            InjectModule(typeof(Presenter.ClientPresenterMudule));
            InjectModule(typeof(LoginPanel.LoginPanelModule));
            InjectModule(typeof(CourseCenter.CourseCenterModule));
            InjectModule(typeof(CloudDisk.CloudDiskModule));
            InjectModule(typeof(CloudContentPanel.CloudContentPanelModule));
            InjectModule(typeof(CourseTabs.Learning.CourseTabLearningModule));
        }

        private void InjectModule(Type moduleType)
        {
            // The module name is the type's short name, and the type is located later by its
            // assembly-qualified name.
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));
        }

        protected override void ConfigureServiceLocator()
        {
            base.ConfigureServiceLocator();
            try
            {
                // Runs the module manager now, before the shell is created, so the types the
                // modules register can already be resolved in CreateShell.
                Container.Resolve<IModuleManager>().Run();
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "<CloudDiskBootStrapper.ConfigureServiceLocator>__________" + ex.Message.ToString());
                throw;
            }
        }
    }
}
