using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using Client.CourseCenter.Interface;
using Client.CourseCenter.Panel;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.LoginPanel.Interface;
using Client.MoocApp;
using Client.MoocContentPanel.CourseMainPage;
using Client.Tests.Harness;
using Microsoft.Practices.Prism.Modularity;
using Model;
using Model.WebApi;
using Newtonsoft.Json;
using Unity;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The MOOC client as one program: J1 its modules per mode (with the moocModules plug-in), J13
    /// academic-office announcements, J20's online state, J25 behaviour reporting.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class MoocAppJobsTests
    {
        /// <summary>The MOOC client's bootstrapper as far as its module catalog.</summary>
        private class CatalogOnly : MoocBootStrapper
        {
            /// <summary>
            /// Exposes the protected ModuleCatalog so the test can read what Run put into it.
            /// </summary>
            public IEnumerable<ModuleInfo> Modules { get { return ModuleCatalog.Modules; } }
            /// <summary>
            /// No shell is created and service-locator setup is skipped, so Run can be called
            /// without opening a window.
            /// </summary>
            protected override DependencyObject CreateShell() { return null; }
            protected override void ConfigureServiceLocator() { }
        }

        /// <summary>
        /// An unknown mode gets the same agent module as DESIGN.
        /// </summary>
        [Theory]
        [InlineData("DESIGN", "QUATAZAAgentModule")]
        [InlineData("cysario", "CYSARIOAgentModule")]
        [InlineData("unknown", "QUATAZAAgentModule")]
        public void Catalog_HasTheAgentOfTheMode_TheClientsModules_AndThePlugInFoundInMoocModules(string mode, string agent)
        {
            // Mode is process-wide, so it is saved and restored in finally even if Run throws.
            var before = AppConfigurationManager.Mode;
            var bootstrapper = new CatalogOnly { Mode = mode };
            try
            {
                bootstrapper.Run(false);
            }
            finally
            {
                AppConfigurationManager.Mode = before;
            }

            // The sequences are compared in order, so the catalog must list the mode's agent first
            // and then the rest exactly in this order.
            Assert.Equal(new[] { agent, "BootStrapperModule", "ClientServiceModule", "ClientPresenterMudule", "LoginPanelModule", "CourseCenterModule",
                    "MoocContentPanelModule", "CourseTabLearningModule", "OnlineServiceModule", "BehaviorReporterModule", "CourseTabAssignmentModule" },
                bootstrapper.Modules.Select(m => m.ModuleName));
        }

        [Fact]
        public async Task LoggedInMember_ShowsAsOnlineInTheMembersTab_UntilItsHubConnectionStops()
        {
            var learner = new ClientHost();
            var userName = "online" + Guid.NewGuid().ToString("N").Substring(0, 8);
            await learner.Resolve<IClientTokenService>().WebApiServiceWorkingCheck();
            // The learner is registered under domain "1" with a fresh name, so only this test's
            // member is checked.
            await learner.Resolve<ILoginWebApiService>().Register(new UserRegistrationModel { UserName = userName, RealName = "在线同学", Password = "secret1", DomainId = "1" });
            await learner.LogIn(userName, "secret1");
            // Joining c1 makes the learner one of the members the teacher sees.
            await learner.Resolve<ICourseCenterWebApiService>().JoinCourse("c1");
            var teacher = new ClientHost();
            await teacher.LogIn("teacher1", "123456");
            await teacher.EnterCourse("c1");
            var members = teacher.Resolve<ICourseMemberBusinessService>();

            try
            {
                // The status only requests an update, and the answer arrives later, hence the
                // wait.
                members.UpdateMemberOnlineStatus();
                await Wait.Until(() => members.GetMemberById(userName).IsOnline);
                // Runs the learner's finalizer registered in Unity under "SignalRFinalizer". This
                // stops its hub connection, so the next update shows the learner offline.
                await learner.Resolve<IUnityContainer>().Resolve<IFinalizer>("SignalRFinalizer").TaskToFinalize();
                members.UpdateMemberOnlineStatus();
                await Wait.Until(() => !members.GetMemberById(userName).IsOnline);
            }
            finally
            {
                // Leaving c1 in finally keeps its member list from growing across runs, even when
                // an assertion fails.
                await learner.Resolve<ICourseCenterWebApiService>().ExitCourse("c1");
            }
        }

        [Fact]
        public async Task Announcements_AreListedPageByPage_EditedAndDeleted()
        {
            var host = new ClientHost();
            await host.LogIn("ccnuadmin", "123456");
            var panel = host.Resolve<WeiXinAnnoucementPanelViewModel>();
            var agent = host.Resolve<ISignalRServiceAgent>();

            panel.OnLoadedCommand.Execute();
            // A full first page holds 10 announcements. Previous is disabled on page 1, and Next
            // is disabled on page 2, so the list has exactly two pages.
            await Wait.Until(() => panel.Annoucments.Count == 10);
            Assert.False(panel.PreviousPageCommand.CanExecute());
            var newest = panel.Annoucments[0];
            Assert.True(newest.CanEdit() && newest.CanDelete());
            panel.NextPageCommand.Execute();
            await Wait.Until(() => panel.CurrentPageString == "第2页");
            Assert.False(panel.NextPageCommand.CanExecute());

            // What the announcement's edit and delete send once the user has answered their dialogs.
            await agent.EditAnnouncement(new WeiXinAnnouncement { Id = newest.Model.Id, MessageContent = "考试时间调整" });
            // Page 1 is read again after the edit and before the delete, so the edited text can be
            // checked.
            var afterEdit = (await agent.GetAnnouncements(1)).ToList();
            await agent.DeleteAnnouncement(newest.Model.Id);

            Assert.Equal("考试时间调整", afterEdit.Single(a => a.Id == newest.Model.Id).MessageContent);
            // The deleted id must be absent from both pages, not only the first.
            Assert.DoesNotContain((await agent.GetAnnouncements(1)).Concat(await agent.GetAnnouncements(2)), a => a.Id == newest.Model.Id);
        }

        [Fact]
        public async Task EnteringAndLeavingACourseAndATab_ReachTheBehaviourCollector()
        {
            var client = new ClientHost();
            await client.LogIn("teacher2", "123456");
            // Looks up the course main page's view model by its view name.
            var page = client.ViewModel<CourseMainPageViewModel>("CourseMainPageView");

            await client.EnterCourse("c5");
            // Selecting the member panel records TabEnter. Going back to the course list then
            // records TabLeft and CourseLeft.
            page.SelectedPanel = client.Resolve<Client.CourseTabs.Learning.CourseMember.MemberPanel>();
            page.BackToCourseListPanelCommand.Execute();

            // Each record is compared as its Behavior and TargetId joined by a space.
            var expected = new[] { "CourseEnter c5", "TabEnter Member", "TabLeft Member", "CourseLeft c5" };
            List<string> records = null;
            // Polls the server's behaviour list up to 100 times at 50 ms, stopping once every
            // expected record for teacher2 is present.
            for (var i = 0; i < 100; i++)
            {
                var json = await new HttpClient().GetStringAsync(StandInServer.BaseAddress + "UserBehavior/List");
                records = JsonConvert.DeserializeObject<List<Model.Behavior.UserBehaviorModel>>(json)
                    .Where(r => r.UserName == "teacher2").Select(r => r.Behavior + " " + r.TargetId).ToList();
                if (expected.All(records.Contains))
                {
                    break;
                }
                await Task.Delay(50);
            }
            // Only requires the expected records to be among teacher2's records, so records from
            // other tests or runs do not fail it.
            Assert.Subset(new HashSet<string>(records), new HashSet<string>(expected));
        }
    }
}
