using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Client.CloudDiskApp;
using Client.CourseCenter.Interface;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModel;
using Client.LoginPanel;
using Client.MoocApp;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Unity;
using Unity.Builder;
using Unity.Extension;
using Unity.Strategies;

namespace Client.Tests.Harness
{
    /// <summary>
    /// The MOOC client (or the cloud-disk client) as its program starts it: the program's
    /// bootstrapper in the DESIGN mode, with its module catalog and each module's own Initialize.
    /// Only what Mono cannot run is stood in for: no shell window is made, the message boxes and
    /// the pages opened in the outer browser are recorded, and a view is made empty, holding the view model its constructor takes
    /// (StandIns). The regions the tested paths use are named as the views holding them would.
    /// </summary>
    public class ClientHost
    {
        private IUnityContainer _container;

        public ClientHost()
            : this(false)
        {
            // The regions the tested paths use, named as the views holding them would: the content
            // panel (shown after login), the course page, its assignment tab, a learning unit's
            // panel. The views registered with a region are made as it is: the content panel's
            // holds the course centre and the course page from the start.
            foreach (var region in new[] { RegionNames.MoocContentRegion, RegionNames.CourseMainPageTabContentRegion, "AssignmentMainRegion", "LearningUnitContentTabRegion" })
            {
                RegionManager.SetRegionName(new ContentControl(), region);
            }
        }

        private ClientHost(bool cloudDisk)
        {
            StandInServer.EnsureStarted();
            MonoWcf.RegisterFileServiceContract();
            AppConfigurationManager.InitAppConfiguration("DESIGN");
            if (cloudDisk)
            {
                new CloudDisk(this).Run();
            }
            else
            {
                new Mooc(this).Run();
            }
            // What the shell's InitializeShell sets on the UI thread.
            TaskUtility.Uits = TaskScheduler.Default;
        }

        /// <summary>The cloud-disk client.</summary>
        public static ClientHost CloudDiskClient()
        {
            return new ClientHost(true);
        }

        public RecordingMessageBox MessageBox { get; } = new RecordingMessageBox();

        /// <summary>The pages the client opened in the outer browser.</summary>
        public List<string> BrowserPages { get; } = new List<string>();

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>The view model of the view the modules register under that name (a navigation target).</summary>
        public T ViewModel<T>(string view)
        {
            return (T)((FrameworkElement)_container.Resolve<object>(view)).DataContext;
        }

        /// <summary>Before the modules run (in ConfigureServiceLocator).</summary>
        private void Adopt(IUnityContainer container)
        {
            _container = container;
            container.AddExtension(new StandIns(this));
        }

        /// <summary>The program's bootstrapper, whose shell (a window) is not made.</summary>
        private class Mooc : MoocBootStrapper
        {
            private readonly ClientHost _host;

            public Mooc(ClientHost host)
            {
                _host = host;
                Mode = "DESIGN";
            }

            protected override void ConfigureServiceLocator()
            {
                _host.Adopt(Container);
                base.ConfigureServiceLocator();
            }

            protected override DependencyObject CreateShell()
            {
                return null;
            }
        }

        /// <summary>The program's bootstrapper, whose shell (a window) is not made.</summary>
        private class CloudDisk : CloudDiskBootStrapper
        {
            private readonly ClientHost _host;

            public CloudDisk(ClientHost host)
            {
                _host = host;
                Mode = "DESIGN";
            }

            protected override void ConfigureServiceLocator()
            {
                _host.Adopt(Container);
                base.ConfigureServiceLocator();
            }

            protected override DependencyObject CreateShell()
            {
                return null;
            }
        }

        /// <summary>
        /// Where the container would build what needs WPF or a browser: the message box service is
        /// the recording one, the outer browser records the pages; a view (its XAML cannot load) is
        /// an empty instance whose DataContext is the view model its constructor takes. A course
        /// page tab's rules are made by its constructor: the empty tab has one that fails, so the
        /// page's tab region holds none.
        /// </summary>
        private class StandIns : UnityContainerExtension
        {
            private readonly ClientHost _host;

            public StandIns(ClientHost host)
            {
                _host = host;
            }

            protected override void Initialize()
            {
                Context.Strategies.Add(new Builder(_host), UnityBuildStage.PreCreation);
            }

            private class Builder : BuilderStrategy
            {
                private readonly ClientHost _host;

                public Builder(ClientHost host)
                {
                    _host = host;
                }

                public override void PreBuildUp(ref BuilderContext context)
                {
                    if (context.Existing != null)
                    {
                        return;
                    }
                    if (typeof(IMetroMessageBoxService).IsAssignableFrom(context.Type))
                    {
                        context.Existing = _host.MessageBox;
                    }
                    else if (typeof(IOuterBrowserUtility).IsAssignableFrom(context.Type))
                    {
                        context.Existing = new RecordingBrowser(_host.BrowserPages);
                    }
                    else if (typeof(FrameworkElement).IsAssignableFrom(context.Type))
                    {
                        var view = (FrameworkElement)FormatterServices.GetUninitializedObject(context.Type);
                        var viewModel = context.Type.GetConstructors().SelectMany(c => c.GetParameters()).FirstOrDefault(p => p.ParameterType.Name.EndsWith("ViewModel"));
                        view.DataContext = viewModel == null ? null : context.Container.Resolve(viewModel.ParameterType);
                        var tab = view as ICourseMainPageTabItemView;
                        if (tab != null)
                        {
                            tab.Rules = new List<Func<bool>> { () => false };
                        }
                        context.Existing = view;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the teaching domain on the welcome screen, then logs in, in a new client (the
        /// MOOC client, or the cloud-disk client).
        /// </summary>
        public static async Task<ClientHost> LogInToDomain(string userName, string reignId, bool cloudDisk = false)
        {
            var host = cloudDisk ? CloudDiskClient() : new ClientHost();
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
                throw new InvalidOperationException("Login refused: " + string.Join(" / ", MessageBox.Shown));
            }
            return loginPanel;
        }

        /// <summary>
        /// Enters one of the user's courses of the current term as the course detail dialog does:
        /// the detail is loaded (SetShowingCourse), then its enter button sets the current course,
        /// which runs the ICourseEnterInitializer and publishes CourseEnteredEvent.
        /// </summary>
        public async Task<CourseViewModel> EnterCourse(string courseId)
        {
            var business = Resolve<ICourseCenterBusinessService>();
            var webApi = Resolve<ICourseCenterWebApiService>();
            var course = Resolve<CourseViewModel>();
            course.FillWithModel((await webApi.GetMyCourses(business.CurrentTerm.TermId)).Single(m => m.Id == courseId));
            var detail = Resolve<CourseDetailViewModel>();
            detail.FillWithModel(await webApi.GetCourseDetail(courseId));
            course.CourseDetail = detail;

            var entered = new TaskCompletionSource<bool>();
            Resolve<IEventAggregator>().GetEvent<CourseEnteredEvent>().Subscribe(c => entered.TrySetResult(true));
            business.SetCurrentCourse(course);
            if (await Task.WhenAny(entered.Task, Task.Delay(10000)) != entered.Task)
            {
                throw new InvalidOperationException("The course was not entered: " + string.Join(" / ", MessageBox.Shown));
            }
            return course;
        }
    }

    /// <summary>
    /// The outer browser, recording the pages instead of opening them.
    /// </summary>
    public class RecordingBrowser : IOuterBrowserUtility
    {
        private readonly List<string> _pages;
        public RecordingBrowser(List<string> pages) { _pages = pages; }
        public void GotoPage(string url) { _pages.Add(url); }
        public void LuanchQqSession(string qq) { }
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
