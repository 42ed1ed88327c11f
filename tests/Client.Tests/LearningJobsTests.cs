using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Client.CourseTabs.Learning.CourseMember;
using Client.CourseTabs.Learning.Learning;
using Client.CourseTabs.Learning.Panel;
using Client.CourseTabs.Learning.Service;
using Client.CourseTabs.Learning.Statistics;
using Client.CourseTabs.Member;
using Client.Infrastructure;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Client.Tests.Harness;
using Microsoft.Practices.Prism.Events;
using Model.WebApi;
using Unity;
using Unity.Resolution;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// J14's course-enter step, J17 learning catalog, J18 learning-unit content, J20 members, J21
    /// statistics; then the rules they rest on.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class LearningJobsTests
    {
        /// <summary>
        /// Reign id "1" is the domain chosen on the welcome screen before the login.
        /// </summary>
        private static Task<ClientHost> LogIn(string userName)
        {
            return ClientHost.LogInToDomain(userName, "1");
        }

        private static async Task<ClientHost> Enter(string userName, string courseId)
        {
            var host = await LogIn(userName);
            await host.EnterCourse(courseId);
            return host;
        }

        /// <summary>Waits for the condition; lists being refilled meanwhile make it false.</summary>
        private static TopicViewModel Topic(ObservableCollection<TopicViewModel> topics, string title)
        {
            // Returns null while no topic has the title yet; if two topics share it,
            // SingleOrDefault throws, and inside Wait.Until that too counts as not holding.
            return topics.SingleOrDefault(t => t.Model.Title == title);
        }

        private static string Titles(ObservableCollection<TopicViewModel> topics)
        {
            // The titles are joined in list order, for example "绪论,排序", so a comparison with this
            // string also checks the order.
            return string.Join(",", topics.Select(t => t.Model.Title));
        }

        [Fact]
        public async Task EnteringACourse_LoadsItsCatalogAndMembers()
        {
            var host = await Enter("teacher1", "c1");

            var catalog = host.Resolve<ILearningPanelBusinessService>().Catalog;
            var members = host.Resolve<ICourseMemberBusinessService>();
            Assert.Equal(new[] { "第一章 线性表", "第二章 树" }, catalog.CourseTopics.Select(t => t.Model.Title));
            Assert.Equal(new[] { "1.1 顺序表", "1.2 链表" }, catalog.CourseTopics[0].LearningUnitList.Select(u => u.Model.Title));
            Assert.Equal("图论入门", catalog.SpecialTopics.Single().LearningUnitList.Single().Model.Title);
            Assert.Equal("学习专题[1]", catalog.SpecialTopicsString);
            // The members are listed in the order the server returns them, with teachers and
            // assistants before students.
            Assert.Equal(new[] { "teacher1", "assistant1", "student1", "student2" }, members.CourseMemberContainer.Members.Select(m => m.Model.Id));
            Assert.Equal("teacher1", members.GetMe().Model.Id);
            Assert.Equal(new[] { "CS01-1", "CS02-1" }, members.CourseClasses.Select(c => c.ClassCode));
            // A view bound to a role's list sees it refilled when the members load again.
            var assistants = members.CourseMemberContainer.Assistants;
            // The members are fetched again here; the list captured above must be refilled in
            // place rather than replaced.
            await members.GetCourseMembers();
            Assert.Equal("assistant1", assistants.Single().Model.Id);
        }

        [Fact]
        public async Task Topics_AreAddedRenamedMovedHiddenAndDeleted()
        {
            // Course c5 is expected to start without topics, so each added topic appears at the
            // end of the list.
            var host = await Enter("teacher1", "c5");
            var learning = host.Resolve<ILearningPanelBusinessService>();
            var catalog = learning.Catalog;
            var panel = host.Resolve<CatalogContentPanelViewModel>();
            foreach (var titles in new[] { "绪论", "绪论,排序" })
            {
                // The recording message box answers the input dialog with NextInput: "绪论" on the
                // first pass and "排序" on the second, the last title of each expected list.
                host.MessageBox.NextInput = titles.Split(',').Last();
                panel.NewCourseTopicCommand.Execute();
                await Wait.Until(() => Titles(catalog.CourseTopics) == titles);
            }
            host.MessageBox.NextInput = "动态规划";
            panel.NewSpecialTopicCommand.Execute();
            await Wait.Until(() => catalog.SpecialTopics.Count == 1);

            host.MessageBox.NextInput = "排序算法";
            learning.RenameTopic(Topic(catalog.CourseTopics, "排序"));
            await Wait.Until(() => Titles(catalog.CourseTopics) == "绪论,排序算法");
            learning.MoveTopicUp(Topic(catalog.CourseTopics, "排序算法"));
            await Wait.Until(() => Titles(catalog.CourseTopics) == "排序算法,绪论");
            // Passing false hides the topic without moving it, so the order stays "排序算法,绪论" and
            // only Hidden changes.
            learning.SetTopic(Topic(catalog.CourseTopics, "绪论"), false);
            await Wait.Until(() => Titles(catalog.CourseTopics) == "排序算法,绪论" && Topic(catalog.CourseTopics, "绪论").Model.Hidden);
            // Deleting asks for confirmation, which the recording box answers with its default
            // Affirmative; the prompt text is checked at the end.
            learning.DeleteTopic(Topic(catalog.CourseTopics, "绪论"));
            await Wait.Until(() => Titles(catalog.CourseTopics) == "排序算法");

            // The special topic is the first of its kind, whatever the number of course topics.
            Assert.Equal(1, catalog.SpecialTopics.Single().Model.Order);
            Assert.Equal("动态规划", catalog.SpecialTopics.Single().Model.Title);
            Assert.Contains("课堂主题/专题：绪论，您确定要这样做吗", host.MessageBox.Shown);
        }

        [Fact]
        public async Task ACommandWhoseCallFails_IsCollected()
        {
            var host = await Enter("teacher1", "c1");
            var collected = new List<Exception>();
            // Resolving the concrete class with an override gives a separate service instance
            // whose failures go to the local list instead of the registered collector.
            var learning = host.Resolve<IUnityContainer>().Resolve<LearningPanelBusinessService>(
                new DependencyOverride<IExceptionCollectingService>(new RecordingCollector(collected)));
            // A unit another teacher has deleted meanwhile: the server answers 404.
            var gone = host.Resolve<LearningUnitViewModel>();
            gone.FillWithModel(new LearningUnitModel { Id = "gone", ParentId = "t1", Title = "已删除" });

            // The call is not awaited; the 404 for the unknown id "gone" reaches the collector
            // later, and exactly one collected exception is expected.
            learning.MoveUpLearningUnit(gone);

            await Wait.Until(() => collected.Count == 1);
        }

        [Fact]
        public async Task LearningUnit_IsAddedAndEdited_WithItsGuidanceAttachment()
        {
            var host = await Enter("teacher1", "c2");
            var learning = host.Resolve<ILearningPanelBusinessService>();
            var topic = Topic(learning.Catalog.CourseTopics, "第一章 进程");
            var attachment = host.Resolve<AnnouncementAttachmentFileViewModel>();
            attachment.FillWithModel(await FileJobsTests.UploadAttachment(host, FileJobsTests.NewLocalFile("实验指导.pdf", "guide")));

            // The dialog's steps below its view: the unit NewLearingUnit prepares, the uploaded
            // attachment, then OK (EndEdit, the post under the topic, the catalog reload).
            var unit = host.Resolve<LearningUnitViewModel>();
            // ParentId ties the new unit to the topic found above; LearningTime is given as 3600.
            unit.FillWithModel(new LearningUnitModel { Title = "1.2 进程调度", LearningTime = 3600, ParentId = topic.Model.Id });
            unit.ParentTopic = topic;
            var dialog = host.Resolve<LearningUnitMessageBoxViewModel>();
            dialog.IsNew = true;
            dialog.CurrentLearningUnit = unit;
            unit.GuidanceAttachment = attachment;
            // EndEdit builds SubmitionModel from the unit, including the attachment set just
            // before it.
            dialog.EndEdit();
            await host.Resolve<ICourseCatalogWebApiService>().NewLearningUnit(unit.ParentTopic.Model.Id, dialog.SubmitionModel);
            await learning.UpdateCatalog();
            var added = Topic(learning.Catalog.CourseTopics, "第一章 进程").LearningUnitList.Single(u => u.Model.Title == "1.2 进程调度");
            // After the reload, the unit's model holds only the attachment id, which must be the
            // uploaded file's id.
            Assert.Equal(attachment.Model.Id, added.Model.GuidanceAttachment);

            // Editing loads the attachment (the dialog itself cannot be shown here) and keeps it.
            await host.Resolve<ILearningUnitMessageBoxService>().Edit(added);
            Assert.Equal("实验指导.pdf", added.GuidanceAttachment.Model.Name);
            var edit = host.Resolve<LearningUnitMessageBoxViewModel>();
            edit.CurrentLearningUnit = added;
            // The title is changed on the model directly, and the following EndEdit carries it
            // into SubmitionModel.
            added.Model.Title = "1.2 处理机调度";
            edit.EndEdit();
            await host.Resolve<ICourseCatalogWebApiService>().EditLearningUnit(added.Model.Id, edit.SubmitionModel);
            await learning.UpdateCatalog();
            var edited = Topic(learning.Catalog.CourseTopics, "第一章 进程").LearningUnitList.Single(u => u.Model.Id == added.Model.Id);
            Assert.Equal("1.2 处理机调度", edited.Model.Title);
            // The edit must keep the guidance attachment id it was loaded with.
            Assert.Equal(attachment.Model.Id, edited.Model.GuidanceAttachment);
        }

        [Fact]
        public async Task OpenedLearningUnit_GetsNewCoursewareActivityAndExtraFolder_AndFilesAddedAndDeleted()
        {
            var host = await Enter("teacher1", "c2");
            var learning = host.Resolve<ILearningPanelBusinessService>();
            var content = host.Resolve<LearningUnitContentPanelViewModel>();
            // ViewModel<T> resolves the view registered as "CoursewarePanel" and takes its
            // DataContext, the view model the harness gave the empty view.
            var coursewares = host.ViewModel<CoursewarePanelViewModel>("CoursewarePanel");
            var extra = host.ViewModel<ExtraResourcePanelViewModel>("ExtraResourcePanel");
            LearningUnitViewModel entered = null;
            host.Resolve<IEventAggregator>().GetEvent<LearningUnitEnterEvent>().Subscribe(u => entered = u);
            var file = await FileJobsTests.UploadAttachment(host, FileJobsTests.NewLocalFile("讲义.xps", "xps"));

            // Opening the topic opens its first unit.
            Topic(learning.Catalog.CourseTopics, "第一章 进程").ViewCommand.Execute();
            // Both conditions are waited for, because the event arrives before the content panel
            // has finished loading.
            await Wait.Until(() => entered != null && !content.IsBusy);
            Assert.Equal("1.1 进程与线程", content.CurrentLearningUnitTitle);
            // The extra-folder root and its single initial file both point back at the unit that
            // was entered.
            Assert.Same(entered, extra.ExtraFolderRoot.ParentLearningUnit);
            Assert.Same(entered, ((ExtraFolderFileViewModel)extra.CurrentExtraFolder.FileList.Single()).ParentLearningUnit);
            coursewares.PreviewCommand.Execute(); // no courseware open yet: nothing to preview

            host.MessageBox.NextInput = "进程状态";
            coursewares.NewCoursewareCommand.Execute();
            await Wait.Until(() => coursewares.CoursewareList.Any(c => c.Model.Title == "进程状态"));
            coursewares.CoursewareList.Single(c => c.Model.Title == "进程状态").EnterCoursewareCommand.Execute();
            await Wait.Until(() => !coursewares.IsCoursewareListMode);
            host.MessageBox.NextInput = "阅读讲义";
            coursewares.NewActivityCommand.Execute();
            await Wait.Until(() => coursewares.ActivityList.Count == 1);
            // The uploaded file is added to the first and only activity folder.
            coursewares.ActivityList[0].AddFileToThisFolder(file);
            await Wait.Until(() => coursewares.ActivityList.Any(a => a.ActivityFiles.Count == 1));
            learning.DeleteActivityFolderFile((ActivityFileViewModel)coursewares.ActivityList[0].ActivityFiles[0]);
            // After the delete the activity must still be there, now with no files.
            await Wait.Until(() => coursewares.ActivityList.Count == 1 && coursewares.ActivityList[0].ActivityFiles.Count == 0);

            host.MessageBox.NextInput = "参考资料";
            extra.NewExtendFolderCommand.Execute();
            await Wait.Until(() => extra.CurrentExtraFolder.SubFolderList.Any(f => f.Model.Title == "参考资料"));
            extra.CurrentExtraFolder.AddFileToThisFolder(file);
            // Two files are expected: the one the folder already held plus the one added, which
            // shows the new subfolder did not become the current folder.
            await Wait.Until(() => extra.CurrentExtraFolder.FileList.Count == 2);
            learning.DeleteExtraFolderFile((ExtraFolderFileViewModel)extra.CurrentExtraFolder.FileList.Single(f => f.Model.Name == "讲义.xps"));
            await Wait.Until(() => extra.CurrentExtraFolder.FileList.Count == 1);
            // The activity keeps the title typed when it was created.
            Assert.Equal("阅读讲义", coursewares.ActivityList[0].Model.Title);
        }

        [Fact]
        public void ExtraFolder_GivesItsLearningUnit_ToTheItemsOfItsSubfoldersAtEveryDepth()
        {
            // No login is needed here, since the test only builds view models from local models.
            var host = new ClientHost();
            var unit = host.Resolve<LearningUnitViewModel>();
            var root = host.Resolve<ExtraFolderViewModel>();
            root.ParentLearningUnit = unit;
            var inner = new FolderModel { SubItem = new FolderSubItemModel { SubFolders = new FolderModel[0], Files = new[] { new FileModel { Name = "b.pdf" } } } };
            // The outer folder holds a.pdf and an inner folder holding b.pdf, so the files sit at
            // depths one and two below the root.
            var outer = new FolderModel { SubItem = new FolderSubItemModel { SubFolders = new[] { inner }, Files = new[] { new FileModel { Name = "a.pdf" } } } };

            root.FillWithSubItems(new FolderSubItemModel { SubFolders = new[] { outer }, Files = new FileModel[0] });

            var sub = root.SubFolderList.Single();
            // The file of the first-level subfolder and the file of the second-level subfolder
            // must both carry the root's learning unit.
            Assert.Same(unit, ((ExtraFolderFileViewModel)sub.FileList.Single()).ParentLearningUnit);
            Assert.Same(unit, ((ExtraFolderFileViewModel)sub.SubFolderList.Single().FileList.Single()).ParentLearningUnit);
        }

        [Fact]
        public async Task Members_ArePagedByClass_AndTheClassCountFollowsTheCourse()
        {
            var host = await LogIn("teacher1");
            var memberPanel = host.Resolve<MemberPanelViewModel>();
            var members = host.Resolve<ICourseMemberBusinessService>();
            await host.EnterCourse("c1");

            // OnTabNavigated is called directly, as it would be when the member tab is navigated
            // to.
            memberPanel.OnTabNavigated();
            await Wait.Until(() => memberPanel.PagesNum == "1");
            Assert.Equal("1", memberPanel.CurrentPagesNum);
            // CourseClassesCountNum is static; course c1 has the two classes CS01-1 and CS02-1.
            Assert.Equal(2, CourseMemberBusinessService.CourseClassesCountNum);
            Assert.Equal(new[] { "student1", "student2" }, memberPanel.CourseClasses.SelectMany(c => c.Students).Select(s => s.Model.Id));

            await host.EnterCourse("c2");
            // After entering c2 the static count reads 0, while the class list holds the single
            // class CS01-1.
            Assert.Equal(0, CourseMemberBusinessService.CourseClassesCountNum);
            Assert.Equal("CS01-1", members.CourseClasses.Single().ClassCode);
        }

        [Fact]
        public async Task CourseProgress_IsShownByClass_AndExported()
        {
            var host = await LogIn("teacher1");
            var exported = new List<ProgressStudentViewModel>();
            // The recording exporter is registered before the statistics panel is resolved, so the
            // panel is built with it.
            host.Resolve<IUnityContainer>().RegisterInstance<IExporter>(new RecordingExporter(exported));
            var statistics = host.Resolve<StatisticsPanelViewModel>();
            await host.EnterCourse("c1");

            statistics.OnTabNavigated();
            await Wait.Until(() => !statistics.IsBusy);
            // Each entry reads as class code, then each student's id and progress in seconds, for
            // example "CS01-1:student1=2100".
            Assert.Equal(new[] { "CS01-1:student1=2100", "CS02-1:student2=1800" },
                statistics.Classes.Select(c => c.ClassCode + ":" + string.Join(",", c.Students.Select(s => s.Student.Model.Id + "=" + s.Progress))));
            statistics.Classes[1].ExportCommand.Execute();
            // Exporting the second class hands over only student2, whose progress is 1800.
            Assert.Equal(1800, exported.Single().Progress);
        }

        [Fact]
        public async Task OneStudentsProgress_IsSummedPerLearningUnit_ForTheTeachersChoiceOrForHimself()
        {
            var host = await LogIn("teacher1");
            var statistics = host.Resolve<StatisticsPanelViewModel>();
            await host.EnterCourse("c1");
            var catalog = host.Resolve<ILearningPanelBusinessService>().Catalog;

            statistics.CurrentStudentProgress.SelectedStudent = statistics.Classes[0].Students[0];
            await Wait.Until(() => !statistics.CurrentStudentProgress.IsBusy);
            Assert.Equal(2100, statistics.CurrentStudentProgress.SelectedStudent.Progress);
            // Unit progress is read over the course topics and then the special topics; 900 + 1200
            // = 2100 matches student1's total.
            Assert.Equal(new long[] { 900, 1200, 0, 0 }, catalog.CourseTopics.Concat(catalog.SpecialTopics)
                .SelectMany(t => t.LearningUnitList).Select(u => u.CoursewareProgress));

            // A second host logged in as student2 shows that a student's own panel selects that
            // student without being chosen.
            var student = await LogIn("student2");
            var own = student.Resolve<StatisticsPanelViewModel>();
            await student.EnterCourse("c1");
            own.OnTabNavigated();
            await Wait.Until(() => own.CurrentStudentProgress.SelectedStudent != null && !own.CurrentStudentProgress.IsBusy);
            Assert.Equal(1800, own.CurrentStudentProgress.SelectedStudent.Progress);
            Assert.Equal("student2", own.CurrentStudentProgress.SelectedStudent.Student.Model.Id);
        }

        /// <summary>
        /// Collects every exception handed to it into the test's list.
        /// </summary>
        private class RecordingCollector : IExceptionCollectingService
        {
            private readonly List<Exception> _collected;
            public RecordingCollector(List<Exception> collected) { _collected = collected; }
            public void Collect(Exception e) { _collected.Add(e); }
        }

        /// <summary>
        /// Records only the statistics export; ExportToXlsx does nothing here.
        /// </summary>
        private class RecordingExporter : IExporter
        {
            private readonly List<ProgressStudentViewModel> _exported;
            public RecordingExporter(List<ProgressStudentViewModel> exported) { _exported = exported; }
            public void ExportToXlsx(List<KeyValuePair<string, Func<object, string>>> rules, ObservableCollection<object> items) { }
            public void ExportStatisticToXlsx(List<ProgressStudentViewModel> list) { _exported.AddRange(list); }
        }

        /// <summary>
        /// Builds count students with the ids "s0", "s1" and so on, and asks classOf for each
        /// index's class code.
        /// </summary>
        private static ObservableCollection<MemberViewModel> Students(int count, Func<int, string> classOf)
        {
            return new ObservableCollection<MemberViewModel>(Enumerable.Range(0, count).Select(i =>
            {
                var member = new MemberViewModel();
                member.FillWithModel(new StudentModel { Id = "s" + i, ClassCode = classOf(i) });
                return member;
            }));
        }

        /// <summary>
        /// Each row gives the student count, the number of classes, the expected last page index,
        /// the page requested and the number of students expected on it. For 250 students in one
        /// class the pages hold 100, 100 and 50, so the last index is 2 and page 2 holds 50. For
        /// 150 students in two classes, every student is shown and the last index stays 0.
        /// </summary>
        [Theory]
        [InlineData(250, 1, 2, 2, 50)]
        [InlineData(200, 1, 1, 1, 100)]
        [InlineData(100, 1, 0, 0, 100)]
        [InlineData(0, 1, 0, 0, 0)]
        [InlineData(150, 2, 0, 1, 150)]
        public async Task MemberPages_HoldAHundredStudents_OrEveryoneWhenThereAreSeveralClasses(int count, int classes, int lastPage, int page, int onPage)
        {
            var host = await LogIn("teacher1");
            var members = (CourseMemberBusinessService)host.Resolve<ICourseMemberBusinessService>();
            // InitPages runs before the students are set, and the page number being checked is
            // static.
            members.InitPages();
            // Class codes alternate by index modulo the class count, so with 2 classes the
            // students go to "C0", "C1", "C0" and so on.
            members.studentsTemp = Students(count, i => "C" + i % classes);

            members.ResetStudents(page);

            Assert.Equal(lastPage, CourseMemberBusinessService.pageNum);
            Assert.Equal(onPage, members.Students.Count);
            // Every student shown must also be in exactly one class of CourseClasses.
            Assert.Equal(onPage, members.CourseClasses.Sum(c => c.Students.Count));
        }

        [Fact]
        public async Task ClassesOverAHundred_AreSplit_AlsoWhenTheirCodeHasADash()
        {
            var host = await LogIn("student1");
            var members = (CourseMemberBusinessService)host.Resolve<ICourseMemberBusinessService>();
            // 150 students are in class "2013-1" and 30 are in "CS01".
            var students = Students(180, i => i < 150 ? "2013-1" : "CS01").Select(m => (StudentModel)m.Model).ToList();

            // SeporateClass rewrites ClassCode on the given models in place.
            members.SeporateClass(students);

            // "2013-1" splits into 100 and 50 with "-1" and "-2" appended after its own dash, and
            // "CS01" with 30 students still gets "-1".
            Assert.Equal(new[] { "2013-1-1:100", "2013-1-2:50", "CS01-1:30" },
                students.GroupBy(s => s.ClassCode).Select(g => g.Key + ":" + g.Count()));
        }

        [Fact]
        public async Task Me_IsListedOnce_HoweverOftenThePageChanges()
        {
            var host = await Enter("student1", "c1");
            var members = (CourseMemberBusinessService)host.Resolve<ICourseMemberBusinessService>();

            // The same page is reset twice; Me must not gain a second entry.
            members.ResetStudents(0);
            members.ResetStudents(0);

            Assert.Equal("student1", members.CourseMemberContainer.Me.Single().Model.Id);
        }

        [Fact]
        public async Task ClassProgress_IsSortedFromTheMostTime_AndASecondChoiceWaitsForTheFirst()
        {
            var host = await Enter("teacher1", "c1");
            var members = host.Resolve<ICourseMemberBusinessService>();
            var both = host.Resolve<ProgressClassViewModel>();
            // The students are reversed to student2, student1, so that the test shows the sort,
            // rather than the input order, puts student1 first.
            both.FillWithMemberClass(new CourseClassViewModel { Students = new ObservableCollection<MemberViewModel>(members.studentsTemp.Reverse()) });

            await host.Resolve<IStatisticsBusinessService>().UpdateWholeCourseProgress(new ObservableCollection<ProgressClassViewModel> { both });

            // student1 has 2100 seconds and student2 1800, so the most time comes first.
            Assert.Equal(new[] { "student1", "student2" }, both.Students.Select(s => s.Student.Model.Id));
            var one = host.Resolve<OneStudentProgressViewModel>();
            one.SelectedStudent = both.Students[0];
            // The second selection is made while the first is still loading, and the view model
            // stays busy.
            one.SelectedStudent = both.Students[1];
            Assert.True(one.IsBusy);
            // The second choice (student2) is loaded after the first.
            var catalog = host.Resolve<ILearningPanelBusinessService>().Catalog;
            // The catalog ends with student2's unit times, 1800, 0 and 0, so the second choice's
            // result is the one left.
            await Wait.Until(() => !one.IsBusy && catalog.CourseTopics.SelectMany(t => t.LearningUnitList).Select(u => u.CoursewareProgress).SequenceEqual(new long[] { 1800, 0, 0 }));
        }

        [Fact]
        public async Task AStudentWithoutRecords_HasNoTimeInAnyUnit()
        {
            var host = await Enter("teacher1", "c1");
            var unit = host.Resolve<ILearningPanelBusinessService>().Catalog.CourseTopics[0].LearningUnitList[0];
            unit.CoursewareProgress = 900; // the student shown before
            // Progress starts at 2100 so the test can show it is reset.
            var student = new ProgressStudentViewModel { Progress = 2100 };
            student.FillWithStudent(host.Resolve<ICourseMemberBusinessService>().studentsTemp[0]);
            // The concrete service is resolved with a web API whose calls all return null, as the
            // server does for a student with no records.
            var statistics = host.Resolve<IUnityContainer>().Resolve<StatisticsBusinessService>(new DependencyOverride<IStatisticsWebApiService>(new NoRecords()));

            await statistics.UpdateCurrentStudentLearningUnitProgress(student);

            Assert.Equal(0, unit.CoursewareProgress);
            // Both the unit's time and the student's total must fall to 0.
            Assert.Equal(0, student.Progress);
        }

        /// <summary>The server's answers (a null body) for a student without records.</summary>
        private class NoRecords : IStatisticsWebApiService
        {
            /// <summary>
            /// Each method returns a completed task whose result is null.
            /// </summary>
            public Task<IEnumerable<LearningUnitProgressModel>> GetCourseLearningUnitProgress(string studentid, string courseid, string termcode) { return Task.FromResult<IEnumerable<LearningUnitProgressModel>>(null); }
            public Task<IEnumerable<CourseMemeberProgressModel>> GetCourseMemeberProgress(string courseid, string termcode) { return Task.FromResult<IEnumerable<CourseMemeberProgressModel>>(null); }
            public Task<CourseOneMemeberProgressModel> GetOneCourseMemeberProgress(string studentid, string courseid, string termcode) { return Task.FromResult<CourseOneMemeberProgressModel>(null); }
        }

        [Fact]
        public void CancelledEdit_RestoresTheUnit_WithItsTopicAndPlace()
        {
            var host = new ClientHost();
            var unit = host.Resolve<LearningUnitViewModel>();
            // The unit is filled with a parent topic and an order, which the cancel must also
            // keep.
            unit.FillWithModel(new LearningUnitModel { Id = "u31", ParentId = "t3", Order = 2, Title = "进程" });
            var dialog = host.Resolve<LearningUnitMessageBoxViewModel>();
            dialog.CurrentLearningUnit = unit;
            // The title is changed after the dialog takes the unit, so the cancel has something to
            // undo.
            unit.Model.Title = "线程";

            dialog.CancelEdit();

            Assert.Equal("进程", unit.Model.Title);
            Assert.Equal("t3", unit.Model.ParentId);
            // Besides the title, the topic "t3" and the place 2 are what they were before the
            // edit.
            Assert.Equal(2, unit.Model.Order);
        }
    }
}
