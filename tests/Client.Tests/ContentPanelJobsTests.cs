using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Client.CourseCenter.Interface;
using Client.CourseCenter.Panel;
using Client.CourseTabs.Announcement;
using Client.CourseTabs.Learning;
using Client.CourseTabs.Learning.CourseMember;
using Client.CourseTabs.Learning.Statistics;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Client.LoginPanel;
using Client.MoocContentPanel.CourseMainPage;
using Client.Tests.Harness;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Model.WebApi;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Unity;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// J14 enter a course (its links, switching tab, back to the list; the quiz link), J15 clone a
    /// course dropped onto the course page; then the rules they rest on. The tabs are views: which
    /// of them the page shows is read, not run, here (see ClientHost).
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class ContentPanelJobsTests
    {
        /// <summary>
        /// Logs in to the domain; the content panel's region (see ClientHost) holds the course page
        /// and shows the course centre, whose my-courses panel sets the current domain.
        /// </summary>
        private static async Task<ClientHost> LogIn(string userName, string reignId)
        {
            var host = await ClientHost.LogInToDomain(userName, reignId);
            var myCourses = host.Resolve<MyCoursesPanelViewModel>();
            myCourses.LoadedCommand.Execute();
            for (var i = 0; i < 200 && myCourses.IsBusy; i++)
            {
                await Task.Delay(25);
            }
            return host;
        }

        private static string[] Links(ClientHost host)
        {
            return host.ViewModel<CourseMainPageViewModel>("CourseMainPageView").OnShowingLinks.Select(l => l.LinkHeader).ToArray();
        }

        [Fact]
        public async Task EnteringACourse_ShowsItsLinks_TheForumOneOpensTheCoursesForum_TabsAreLeftAndEntered_AndBackLeavesTheCourse()
        {
            var host = await LogIn("teacher1", "1");
            var page = host.ViewModel<CourseMainPageViewModel>("CourseMainPageView");
            var tabEvents = new List<string>();
            var events = host.Resolve<IEventAggregator>();
            events.GetEvent<TabLeftEvent>().Subscribe(tab => tabEvents.Add("-" + tab));
            events.GetEvent<TabEnterEvent>().Subscribe(tab => tabEvents.Add("+" + tab));

            await host.EnterCourse("c1");

            Assert.Equal("数据结构", page.CurrentCourse.Model.Title);
            Assert.Equal(new[] { "测验", "论坛", "云盘" }, Links(host));
            // The statistics tab was made with the page, so it has the classes of the first course entered.
            Assert.Equal(new[] { "CS01-1", "CS02-1" }, host.Resolve<StatisticsPanelViewModel>().Classes.Select(c => c.ClassCode));

            // The forum link logs the teacher in to the forum server, then opens the course's forum, which he moderates.
            page.OnShowingLinks.Single(l => l.LinkHeader == "论坛").GotoLinkCommand.Execute();
            await Wait.Until(() => host.BrowserPages.Count == 2);
            Assert.Equal(StandInServer.BaseAddress + "/login.jsp?teacher1", host.BrowserPages[0]);
            Assert.Equal("数据结构[王老师] 版主：王老师", await new HttpClient().GetStringAsync(host.BrowserPages[1]));
            Assert.StartsWith("使用公共计算机浏览论坛时", Assert.Single(host.MessageBox.Shown)); // the warning, no error

            // The tab control's selection, as its binding sets it; the announcement tab names no tab.
            page.SelectedPanel = host.Resolve<LearningPanel>();
            page.SelectedPanel = (MetroTabItem)page.TabLists.Single(t => t is AnnouncementPanel);
            page.SelectedPanel = host.Resolve<MemberPanel>();
            page.BackToCourseListPanelCommand.Execute();

            Assert.Equal(new[] { "+LearningTab", "-LearningTab", "+Member", "-Member" }, tabEvents);
            Assert.Null(host.Resolve<ICourseCenterBusinessService>().CurrentCourse);
        }

        [Fact]
        public async Task CoursePage_ShowsItsLinks_BeforeItsTabRegionExists()
        {
            var host = await LogIn("teacher1", "1");
            await host.EnterCourse("c1");
            // The page's view not yet loaded: its region manager has no tab region.
            var page = new CourseMainPageViewModel(new RegionManager(), host.Resolve<IEventAggregator>(), host.Resolve<ICourseCenterBusinessService>());

            page.OnNavigatedTo(null);

            Assert.Equal(new[] { "测验", "论坛", "云盘" }, page.OnShowingLinks.Select(l => l.LinkHeader));
        }

        [Fact]
        public async Task QuizLink_OpensTheQuizLogin_ThenTheAssessmentsPageTheQuizServerGives()
        {
            var host = await LogIn("student1", "1");
            await host.EnterCourse("c1");

            host.Resolve<IUnityContainer>().Resolve<ICourseLinkViewModel>("QuizLink").GotoLinkCommand.Execute();

            await Wait.Until(() => host.BrowserPages.Count == 2);
            Assert.Equal(new[] { StandInServer.BaseAddress + "samigows/user/logIntoSakai/student1", StandInServer.BaseAddress + "samigows/site/c1/student1?role=Student" }, host.BrowserPages);
            Assert.Empty(host.MessageBox.Shown);
        }

        [Fact]
        public async Task DroppingACourse_ClonesItsTopicsAfterTheCurrentCoursesOwn()
        {
            var host = await LogIn("teacher1", "1");
            await host.EnterCourse("c4");
            var webApi = host.Resolve<ICourseCenterWebApiService>();
            var target = host.Resolve<ICourseCenterBusinessService>().CurrentCourse.Model;

            // What the cloud-disk client drags, read back as the course page's drop reads it.
            var dragged = new DragDropContainer { Data = (await webApi.GetMyCourses("201402")).Single(c => c.Id == "c1"), DragDropDataType = DragDropType.CloudDiskeCourse }.ToText();
            var source = ((JObject)JsonConvert.DeserializeObject<DragDropContainer>(dragged).Data).ToObject<CourseModel>();
            var result = await webApi.CloneCourse(source.Id, target.Id);
            var learning = host.Resolve<ILearningPanelBusinessService>();
            await learning.UpdateCatalog();

            Assert.Equal(2, result.ChapterCount);
            Assert.Equal(1, result.SpecialCount);
            Assert.Equal(new[] { "第一章 起步", "第一章 线性表", "第二章 树" }, learning.Catalog.CourseTopics.Select(t => t.Model.Title));
            Assert.Equal(new[] { "1.1 顺序表", "1.2 链表" }, learning.Catalog.CourseTopics[1].LearningUnitList.Select(u => u.Model.Title));
            Assert.Equal("图论入门", learning.Catalog.SpecialTopics.Single().LearningUnitList.Single().Model.Title);
        }

        [Theory]
        [InlineData("teacher1", "1", "c2", "大纲,日历,测验,论坛,云盘")]
        [InlineData("teacher1", "3", "c6", "论坛,云盘")]
        public async Task Links_FollowTheDomainsLinksAndTabs_TheTermAndTheCoursesAttachments(string userName, string reignId, string courseId, string links)
        {
            var host = await LogIn(userName, reignId);

            await host.EnterCourse(courseId);

            Assert.Equal(links, string.Join(",", Links(host)));
        }

        [Fact]
        public async Task CloningACourseOntoItself_IsRefused_AndLeavesItsCatalog()
        {
            var host = await LogIn("teacher1", "1");

            await Assert.ThrowsAsync<HttpRequestException>(() => host.Resolve<ICourseCenterWebApiService>().CloneCourse("c1", "c1"));

            await host.EnterCourse("c1");
            Assert.Equal(2, host.Resolve<ILearningPanelBusinessService>().Catalog.CourseTopics.Count);
        }
    }
}
