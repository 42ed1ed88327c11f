using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Client.CloudDisk;
using Client.CloudDiskApp;
using Client.CourseCenter.Panel;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Client.Tests.Harness;
using Microsoft.Practices.Prism.Modularity;
using Model.WebApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The cloud-disk client: J26 start in a mode (its configuration, as the MOOC client's, and modules), J27 my courses
    /// dragged out to the MOOC client, J28 cloud-disk folders and files; then the rules they rest on.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class CloudDiskJobsTests
    {
        /// <summary>The cloud-disk client's bootstrapper as far as its module catalog.</summary>
        private class CatalogOnly : CloudDiskBootStrapper
        {
            /// <summary>
            /// Under the bootstrapper in stubs, a null shell skips the region-manager attachment
            /// and InitializeShell. The empty ConfigureServiceLocator leaves ServiceLocator.Current
            /// as other tests set it.
            /// </summary>
            public IEnumerable<ModuleInfo> Modules { get { return ModuleCatalog.Modules; } }
            protected override DependencyObject CreateShell() { return null; }
            protected override void ConfigureServiceLocator() { }
        }

        [Theory]
        [InlineData(typeof(CloudDiskBootStrapper), "DESIGN")]
        [InlineData(typeof(CloudDiskBootStrapper), "QUATAZA")]
        [InlineData(typeof(CloudDiskBootStrapper), "CYSARIO")]
        [InlineData(typeof(Client.MoocApp.MoocBootStrapper), "DESIGN")]
        [InlineData(typeof(Client.MoocApp.MoocBootStrapper), "QUATAZA")]
        [InlineData(typeof(Client.MoocApp.MoocBootStrapper), "CYSARIO")]
        public void ShippedConfiguration_HasTheSectionsOfEachMode_OnTheStandIn(Type bootstrapper, string mode)
        {
            // OpenExeConfiguration with a path opens the .config file belonging to that assembly,
            // so each row reads the configuration shipped with that client.
            var config = ConfigurationManager.OpenExeConfiguration(bootstrapper.Assembly.Location);

            // GetSection gives null for a missing section, which then fails at 762 with a
            // NullReferenceException; a section of another type fails the cast.
            var host = (HostConfigurationSection)config.GetSection("HostConfigurationSection_" + mode);
            var client = (ClientConfigurationSection)config.GetSection("ClientConfigurationSection_" + mode);
            Assert.Equal("http://127.0.0.1:5000/", host.MoocWebApiHostIpPort);
            Assert.Equal(mode, client.ClientMode.ToString());
            Assert.NotNull(config.GetSection("UserConfigurationSection"));
            Assert.Equal("201402", config.AppSettings.Settings["CurrentTermId"].Value);
        }

        [Theory]
        [InlineData("DESIGN", "QUATAZAAgentModule")]
        [InlineData("quataza", "QUATAZAAgentModule")]
        [InlineData("CYSARIO", "CYSARIOAgentModule")]
        [InlineData("LOCAL", "QUATAZAAgentModule")]
        public void Catalog_HasTheAgentModuleOfTheMode_ThenTheClientsModules(string mode, string agent)
        {
            var before = AppConfigurationManager.Mode;
            var bootstrapper = new CatalogOnly { Mode = mode };
            try
            {
                // Run(false) registers no module manager, so only the catalog is filled and no
                // module is initialized.
                bootstrapper.Run(false);
            }
            finally
            {
                // Mode is static, so it is restored even when Run throws.
                AppConfigurationManager.Mode = before;
            }

            // Assert.Equal on sequences also checks order: the agent module chosen for the mode
            // comes first. The rows expect lowercase quataza, DESIGN and LOCAL all to give the
            // QUATAZA agent.
            Assert.Equal(new[] { agent, "BootStrapperModule", "ClientServiceModule", "ClientPresenterMudule", "LoginPanelModule", "CourseCenterModule", "CloudDiskModule", "CloudContentPanelModule", "CourseTabLearningModule" },
                bootstrapper.Modules.Select(m => m.ModuleName));
            // Type.GetType returns null for a name it cannot load, so every ModuleType must
            // resolve from this test run.
            Assert.All(bootstrapper.Modules, m => Assert.NotNull(Type.GetType(m.ModuleType)));
        }

        private static Task<ClientHost> LogIn(string userName)
        {
            return ClientHost.LogInToDomain(userName, "1", true);
        }

        /// <summary>
        /// My courses as the cloud-disk client (App = CloudDisk, as its App.xaml.cs sets) loads them
        /// (its rule is tested with the course centre's), and the drag a course gives.
        /// </summary>
        [Fact]
        public async Task MyCourse_DraggedOut_IsReadBackByTheMoocClientsDrop()
        {
            // App is switched to CloudDisk only while the host logs in and resolves the panel,
            // then restored.
            var app = AppConfigurationManager.App;
            AppConfigurationManager.App = AppEnum.CloudDisk;
            MyCoursesPanelViewModel myCourses;
            try
            {
                myCourses = (await LogIn("teacher2")).Resolve<MyCoursesPanelViewModel>();
            }
            finally
            {
                AppConfigurationManager.App = app;
            }
            myCourses.LoadedCommand.Execute();
            // Polls every 25 ms for up to 200 rounds, about five seconds. It does not fail on
            // timeout; Single below fails if the list does not then hold exactly one course.
            for (var i = 0; i < 200 && myCourses.IsBusy; i++)
            {
                await Task.Delay(25);
            }
            var course = myCourses.MyAllCourses.Single();

            // What CloudDiskCourse puts on the drag, read back as the MOOC client's course page does.
            var text = new DragDropContainer { Data = course.Model, DragDropDataType = DragDropType.CloudDiskeCourse }.ToText();
            // Json.NET deserializes the object-typed Data as a JObject, hence the cast and
            // ToObject to get the course back.
            var dropped = JsonConvert.DeserializeObject<DragDropContainer>(text);
            var model = ((JObject)dropped.Data).ToObject<CourseModel>();

            Assert.Equal(DragDropType.CloudDiskeCourse, dropped.DragDropDataType);
            Assert.Equal(new[] { "c5", "算法设计", "201402" }, new[] { model.Id, model.Title, model.TermCode });
        }

        /// <summary>Runs a change of the cloud disk and waits until the service shows a directory again.</summary>
        private static async Task Changed(ICloudDiskBusinessService cloudDisk, Action change)
        {
            // The handler is attached before the change runs, so a CurrentDirectoryChanged raised
            // inside change itself is still caught.
            var shown = new TaskCompletionSource<bool>();
            EventHandler handler = (s, e) => shown.TrySetResult(true);
            cloudDisk.CurrentDirectoryChanged += handler;
            change();
            var done = await Task.WhenAny(shown.Task, Task.Delay(10000)) == shown.Task;
            // The handler is removed before the assert, so a timed-out wait does not leave it
            // attached to the shared service.
            cloudDisk.CurrentDirectoryChanged -= handler;
            Assert.True(done);
        }

        private static string Items(DirectoryViewModel directory)
        {
            // Directories end with "/" and files show their name, in DirectoryItems order, for
            // example "教案/,课程介绍.pdf". An item that is neither kind fails the cast.
            return string.Join(",", directory.DirectoryItems.Select(i => i is DirectoryViewModel ? ((DirectoryViewModel)i).Model.Title + "/" : ((FileViewModel)i).Model.Name));
        }

        private static DirectoryViewModel Sub(DirectoryViewModel directory, string title)
        {
            // Single throws when no subdirectory, or more than one, has the title.
            return directory.SubDirectoryList.Single(d => d.Model.Title == title);
        }

        private static DirectoryFileViewModel FileIn(DirectoryViewModel directory, string name)
        {
            return (DirectoryFileViewModel)directory.FileList.Single(f => f.Model.Name == name);
        }

        [Fact]
        public async Task Folders_AreEntered_Renamed_MovedInAndUp_AndDeleted_OnTheServer()
        {
            var host = await LogIn("teacher1");
            var cloudDisk = host.Resolve<ICloudDiskBusinessService>();
            var panel = host.Resolve<CloudDiskPanelViewModel>();
            await Changed(cloudDisk, () => panel.LoadedCommand.Execute());
            // The seed root for teacher1, with its folders listed before its file.
            Assert.Equal("教案/,课件/,旧资料/,课程介绍.pdf", Items(panel.CurrentDirectory));

            Sub(panel.CurrentDirectory, "教案").EnterDirectoryCommand.Execute();
            host.MessageBox.NextInput = "绪论";
            await Changed(cloudDisk, () => cloudDisk.RenameDirectory(Sub(panel.CurrentDirectory, "第一章")));
            Sub(panel.CurrentDirectory, "绪论").EnterDirectoryCommand.Execute();
            // Moving the file up puts it in 教案, while the current directory stays 绪论, as the path
            // on 871 shows.
            await Changed(cloudDisk, () => cloudDisk.MoveUpFile(FileIn(panel.CurrentDirectory, "第一章教案.xps")));
            Assert.Equal("/我的网盘/教案/绪论/", panel.CurrentDirectory.DirectoryPathString);
            Assert.Equal("绪论/,第一章教案.xps", Items(panel.CurrentDirectory.ParentDirectory));

            // The later moves work from the root, going through CloudDiskRoot.
            cloudDisk.CloudDiskRoot.EnterDirectoryCommand.Execute();
            await Changed(cloudDisk, () => Sub(cloudDisk.CloudDiskRoot, "课件").MoveFileToThisDirectory(FileIn(cloudDisk.CloudDiskRoot, "课程介绍.pdf")));
            // The file and then the folder 教案 move into 课件, so only 课件 and 旧资料 are left at the
            // root.
            await Changed(cloudDisk, () => Sub(cloudDisk.CloudDiskRoot, "课件").MoveDirectoryToThisDirectory(Sub(cloudDisk.CloudDiskRoot, "教案")));
            Assert.Equal("课件/,旧资料/", Items(panel.CurrentDirectory));
            Sub(panel.CurrentDirectory, "课件").EnterDirectoryCommand.Execute();
            Assert.Equal("教案/,课程介绍.pdf", Items(panel.CurrentDirectory));
            // 教案 moves back up to the root with its contents, then the file in 课件 and the root's
            // 旧资料 are deleted.
            await Changed(cloudDisk, () => cloudDisk.MoveUpDirectory(Sub(panel.CurrentDirectory, "教案")));
            await Changed(cloudDisk, () => cloudDisk.DeleteFile(FileIn(panel.CurrentDirectory, "课程介绍.pdf")));
            await Changed(cloudDisk, () => cloudDisk.DeleteDirectory(Sub(cloudDisk.CloudDiskRoot, "旧资料")));

            Assert.Equal("", Items(panel.CurrentDirectory));
            Assert.Equal("教案/,课件/", Items(cloudDisk.CloudDiskRoot));
            Assert.Equal("绪论/,第一章教案.xps", Items(Sub(cloudDisk.CloudDiskRoot, "教案")));
            // Only the rename prompt and the two delete confirmations show messages, in that
            // order; the moves show none.
            Assert.Equal(new[] { "网盘目录：[第一章]", "网盘文件：课程介绍.pdf，您确定要这样做吗", "网盘目录：旧资料，您确定要这样做吗" }, host.MessageBox.Shown);
        }

        [Fact]
        public async Task CloudDiskFile_DownloadsItsBytes_AndOneWhosePreviewWasRefusedCanNeitherBeViewedNorDownloaded()
        {
            var host = await LogIn("teacher2");
            var cloudDisk = host.Resolve<ICloudDiskBusinessService>();
            await cloudDisk.UpdateCloudDisk();
            var handout = FileIn(cloudDisk.CloudDiskRoot, "讲义.xps");
            var video = FileIn(Sub(cloudDisk.CloudDiskRoot, "资料"), "录像.wmv");
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xps");

            // The download goes to a fresh temp path; the seed file's bytes are the text 讲义.
            var downloaded = await host.Resolve<IFileDownloadService>().DownloadResource(DownloaderBuilder.DefaultDownloader().BuildForDownloading(handout, path));

            Assert.Equal("讲义", File.ReadAllText(downloaded.FullName));
            Assert.True(handout.ViewCommand.CanExecute());
            // For the video whose preview the server refused, neither viewing nor downloading may
            // be offered.
            Assert.False(video.ViewCommand.CanExecute() || video.DownloadCommand.CanExecute());
        }

        [Fact]
        public async Task Root_IsFoundById_AndNeitherItNorWhatLiesRightBelowItCanMoveUp()
        {
            var host = await LogIn("teacher2");
            var cloudDisk = host.Resolve<ICloudDiskBusinessService>();
            await cloudDisk.UpdateCloudDisk();
            var root = cloudDisk.CloudDiskRoot;
            var data = Sub(root, "资料");
            var pictures = Sub(data, "图片");

            // The root is recognized by its id. Neither it nor 资料 directly below it may move up,
            // but 图片 one level deeper may.
            Assert.Equal(new[] { true, false, false }, new[] { root.IsRootDirectory, data.IsRootDirectory, pictures.IsRootDirectory });
            Assert.Equal(new[] { false, false, true }, new[] { root.MoveUpCommand.CanExecute(), data.MoveUpCommand.CanExecute(), pictures.MoveUpCommand.CanExecute() });
            // A file in the root cannot move up; one in 资料 can.
            Assert.Equal(new[] { false, true }, new[] { FileIn(root, "讲义.xps").MoveUpCommand.CanExecute(), FileIn(data, "录像.wmv").MoveUpCommand.CanExecute() });
            Assert.Equal(new[] { "/我的网盘/", "/我的网盘/资料/图片/" }, new[] { root.DirectoryPathString, pictures.DirectoryPathString });
        }
    }
}
