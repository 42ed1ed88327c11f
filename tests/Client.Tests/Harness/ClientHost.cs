using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Client.Agent.QUATAZA;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Client.LoginPanel;
using Client.LoginPanel.Interface;
using Client.LoginPanel.Service;
using Client.Presenter;
using Client.Service;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Unity;
using Unity.Lifetime;

namespace Client.Tests.Harness
{
    /// <summary>
    /// The MOOC client's container as its bootstrapper builds it (the Prism bootstrapper, the
    /// agent module of the DESIGN mode), with the services the modules register. Views cannot
    /// load where WPF is absent, so the modules whose Initialize names views are mirrored here
    /// registration by registration; the message boxes are recorded instead of shown.
    /// </summary>
    public partial class ClientHost : UnityBootstrapper
    {
        public ClientHost()
        {
            StandInServer.EnsureStarted();
            MonoWcf.RegisterFileServiceContract();
            AppConfigurationManager.InitAppConfiguration("DESIGN");
            Run();
            var c = Container;
            c.RegisterInstance<IMetroMessageBoxService>(MessageBox);

            // ClientServiceModule
            c.RegisterType<IClientReportingService, ClientReportingService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IContextMenuViewModel, ContextMenuViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<IFileRepositoryService, FileRepositoryService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IFileDownloadService, FileDownloadService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IClientTokenService, ClientTokenService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IHostConfigurationService, HostConfigurationService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IClientUserNameTokenLoader, ClientUserNameTokenLoader>(new ContainerControlledLifetimeManager());
            c.RegisterType<INavigationService, NavigationService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IAttachmentWebApiService, AttachmentWebApiService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IOuterBrowserUtility, OuterBrowserUtility>(new ContainerControlledLifetimeManager());
            c.RegisterType<IExceptionCollectingService, ExceptionCollectingService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IExporter, FileExporter>(new ContainerControlledLifetimeManager());
            c.RegisterType<IImageDownloadService, ImageDownloadService>();

            // ClientPresenterMudule
            c.RegisterType<IFinalizer, CatchedFileRecorder>("CatchedFileRecorder", new ContainerControlledLifetimeManager());
            c.RegisterType<IFinalizer, P2PServiceFinalizer>("P2PServiceFinalizer", new ContainerControlledLifetimeManager());

            // LoginPanelModule
            c.RegisterType<IClientAnnouncementService, ClientAnnouncementService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ILoginBusinessService, LoginBusinessService>(new ContainerControlledLifetimeManager());
            c.RegisterType<ILoginWebApiService, LoginWebApiService>(new ContainerControlledLifetimeManager());
            c.RegisterType<IReignWebService, ReignWebService>(new ContainerControlledLifetimeManager());
            c.RegisterType<LoginPanelViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<WelcomeWindowViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<LoginPanelMessageBoxService>(new ContainerControlledLifetimeManager());
            c.RegisterType<UserInfoSubmitionMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<UserRegisterationMessageBoxViewModel>(new ContainerControlledLifetimeManager());
            c.RegisterType<IFinalizer, SignalRFinalizer>("SignalRFinalizer", new ContainerControlledLifetimeManager());

            // The other parts' modules, each mirrored in a file of its own (ClientHost.<Part>.cs).
            RegisterCourseCenter(c);
            RegisterLearning(c);
            RegisterAssignment(c);
            RegisterContentPanel(c);
            RegisterMoocApp(c);
            RegisterCloudDisk(c);
        }

        partial void RegisterCourseCenter(IUnityContainer c);
        partial void RegisterLearning(IUnityContainer c);
        partial void RegisterAssignment(IUnityContainer c);
        partial void RegisterContentPanel(IUnityContainer c);
        partial void RegisterMoocApp(IUnityContainer c);
        partial void RegisterCloudDisk(IUnityContainer c);

        public RecordingMessageBox MessageBox { get; } = new RecordingMessageBox();

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        protected override DependencyObject CreateShell()
        {
            return null;
        }

        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();
            ModuleCatalog.AddModule(new ModuleInfo(typeof(QUATAZAAgentModule).Name, typeof(QUATAZAAgentModule).AssemblyQualifiedName));
        }

        /// <summary>
        /// Chooses the teaching domain on the welcome screen, then logs in, in a new client.
        /// </summary>
        public static async Task<ClientHost> LogInToDomain(string userName, string reignId)
        {
            var host = new ClientHost();
            var loginPanel = host.Resolve<LoginPanelViewModel>();
            loginPanel.OnLoadedCommand.Execute();
            loginPanel.Reigns.Single(r => r.Model.ReignId == reignId).SetCurrentReignCommand.Execute();
            await host.LogIn(userName, "123456");
            return host;
        }

        /// <summary>
        /// Logs in as the MOOC client does at start: the welcome view's startup check (server
        /// version, HTTP client), the shell's loading of the remembered credentials, then the
        /// login panel's login with the typed user name and password.
        /// </summary>
        public async Task<LoginPanelViewModel> LogIn(string userName, string password)
        {
            await Resolve<IClientTokenService>().WebApiServiceWorkingCheck();
            Resolve<IClientUserNameTokenLoader>().InitAppConfiguration();
            var loginPanel = Resolve<LoginPanelViewModel>();
            loginPanel.PanelUserName = userName;
            loginPanel.PanelPassword = password;
            if (!await loginPanel.TryLogin())
            {
                throw new System.InvalidOperationException("Login refused: " + string.Join(" / ", MessageBox.Shown));
            }
            return loginPanel;
        }
    }

    /// <summary>
    /// Message boxes of the client, recorded instead of shown. An input box answers NextInput,
    /// a confirmation NextAnswer.
    /// </summary>
    public class RecordingMessageBox : IMetroMessageBoxService
    {
        public List<string> Shown { get; } = new List<string>();
        public string NextInput { get; set; }
        public MessageDialogResult NextAnswer { get; set; } = MessageDialogResult.Affirmative;

        public void SetParentWindow(Window window) { }
        public Task<string> ShowRenameInputMessageBoxAsync(string message, string initcontent) { Shown.Add(message); return Task.FromResult(NextInput); }
        public Task<string> ShowNewItemInputMessageBoxAsync(string message, string initcontent) { Shown.Add(message); return Task.FromResult(NextInput); }
        public Task<MessageDialogResult> DeleteConfrimationMessageBoxAsync(string message) { Shown.Add(message); return Task.FromResult(NextAnswer); }
        public Task ShowHint(string hint) { Shown.Add(hint); return Task.FromResult(0); }
        public Task ShowUploadFileMessageBox(List<TypeSizeMapping> requirement, string requirementtext, System.Action<Model.WebApi.JsonFilePostModel> fileUploadedCallBack) { Shown.Add(requirementtext); return Task.FromResult(0); }
        public Task ShowUploadAttachmentMessageBox(List<TypeSizeMapping> requirement, string requirementtext, System.Action<Model.WebApi.FileModel> attachmentUploadedCallBack, BaseMetroDialog parent = null) { Shown.Add(requirementtext); return Task.FromResult(0); }
        public SimpleDialog WireUpDialogMessgaBox(FrameworkElement view, DialogViewModelBase datacontext) { datacontext.HostDialog = new SimpleDialog(); return (SimpleDialog)datacontext.HostDialog; }
        public Task ShowProgressDialog(string message) { return Task.FromResult(0); }
        public Task HideProgressDialog() { return Task.FromResult(0); }
        public Task ShowTextMessage(string message) { Shown.Add(message); return Task.FromResult(0); }
    }
}
