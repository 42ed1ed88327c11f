/*
 * A Prism Unity bootstrapper for the Mooc client. App.OnStartup sets Mode and ClientVersion and
 * then calls Run. Run builds an aggregate module catalog from the run mode, a fixed list of
 * modules and the moocModules folder. It then initializes those modules early, inside
 * ConfigureServiceLocator. Last, it resolves MoocShell, stamps the version on it and shows it as
 * the main window.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Client.Agent.QUATAZA;
using Client.Agent.CYSARIO;
using Client.BehaviorReporter;
using Client.CourseTabs.Learning;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModelInterface;
using Client.LoginPanel;
using Client.MoocContentPanel;
using Client.OnlineService;
using Client.Presenter;
using Client.Service;
using Client.CourseCenter;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.UnityExtensions;
using CommonServiceLocator;
using Unity;
using PublishLogger;

namespace Client.MoocApp
{
    public class MoocBootStrapper : UnityBootstrapper
    {
        public string ClientVersion { get; set; }
        public string Mode { get; set; }

        #region Override

        protected override DependencyObject CreateShell()
        {
            //初始化云课堂客户端最新版本
            AppConfigurationManager.ClientVersion = ClientVersion;
            // The container builds the shell's view model here; the mapping to MoocShellViewModel
            // is already in place because BootStrapperModule ran in ConfigureServiceLocator.
            var shell = ServiceLocator.Current.GetInstance<MoocShell>();
            // Attaching the region manager lets the regions named in MoocShell's constructor be
            // created in this manager.
            RegionManager.SetRegionManager(shell, Container.Resolve<IRegionManager>());
            // The cast holds because the constructor sets DataContext to the injected
            // ShellViewModel.
            var viewModel = (ShellViewModel)shell.DataContext;
            viewModel.CurrentVersion = AppConfigurationManager.ClientVersion;
            return shell;
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();
            // MainWindow is assigned before Show, so the application treats the shell as its main
            // window.
            Application.Current.MainWindow = (Window)Shell;
            Application.Current.MainWindow.Show();
            //启动TaskExt扩展，用于过滤奔溃异常，提高程序稳定性
            TaskUtility.TaskExt();
        }


        protected override IModuleCatalog CreateModuleCatalog()
        {
            // The aggregate type is required, because ConfigureModuleCatalog casts to it in order
            // to add the directory catalog.
            return new AggregateModuleCatalog();
        }


        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();

            // Matched case-insensitively; a null or unparseable mode falls back to
            // DESIGN, which loads the QUATAZA agent.
            if (!Enum.TryParse<ClientMode>(Mode, true, out AppConfigurationManager.Mode))
                AppConfigurationManager.Mode = ClientMode.DESIGN;

            // Each case adds one agent module, and DESIGN shares the QUATAZA agent. A ClientMode
            // value with no case adds no agent.
            switch (AppConfigurationManager.Mode)
            {
                case ClientMode.CYSARIO:

                    InjectModule(typeof(CYSARIOAgentModule));
                    break;

                case ClientMode.QUATAZA:

                    InjectModule(typeof(QUATAZAAgentModule));
                    break;

                case ClientMode.DESIGN:

                    InjectModule(typeof(QUATAZAAgentModule));
                    break;
            }

            InjectModule(typeof(BootStrapperModule));
            InjectModule(typeof(ClientServiceModule));
            InjectModule(typeof(ClientPresenterMudule));

            InjectModule(typeof(LoginPanelModule));
            InjectModule(typeof(CourseCenterModule));


            InjectModule(typeof(MoocContentPanelModule));
            InjectModule(typeof(CourseTabLearningModule));

            InjectModule(typeof(OnlineServiceModule));

            // Module assemblies found in this relative folder are merged with the modules listed
            // here.
            var directoryCatalog = new DirectoryModuleCatalog { ModulePath = @".\moocModules" };
            ((AggregateModuleCatalog)ModuleCatalog).AddCatalog(directoryCatalog);

            InjectModule(typeof(BehaviorReporterModule));
        }

   

        #endregion

        #region Private Method

        private void InjectModule(Type moduleType)
        {
            // Only the name and the assembly-qualified type name are recorded; the module manager
            // loads and creates the module later.
            ModuleCatalog.AddModule(new ModuleInfo(moduleType.Name, moduleType.AssemblyQualifiedName));
        }

        protected override void ConfigureServiceLocator()
        {
            base.ConfigureServiceLocator();

            try
            {
                // Running the module manager here loads and initializes every catalog module
                // before CreateShell resolves MoocShell, which needs their registrations.
                Container.Resolve<IModuleManager>().Run();
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "<MoocBootStrapper.ConfigureServiceLocator>__________" + ex.Message.ToString());
                // Rethrown after logging so that Run stops and App.OnStartup reports the error and
                // shuts down.
                throw;
            }
        }

        #endregion
    }
}
