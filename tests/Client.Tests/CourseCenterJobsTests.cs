using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.CourseCenter;
using Client.CourseCenter.CourseInfo;
using Client.CourseCenter.Interface;
using Client.CourseCenter.Panel;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.LoginPanel;
using Client.Tests.Harness;
using Model;
using Model.WebApi;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// J9 my courses by term, J10 courses by department and curriculum, J11 join and exit, J12
    /// system notices, J16 the course info tab; then the rules they rest on.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class CourseCenterJobsTests
    {
        /// <summary>
        /// Waits on IsBusy, so the view model's asynchronous load has finished before any list is
        /// read. The join test calls this again and keeps reading the instance it got earlier, so
        /// it relies on the host returning the same panel each time.
        /// </summary>
        private static async Task<MyCoursesPanelViewModel> LoadedMyCourses(ClientHost host)
        {
            var myCourses = host.Resolve<MyCoursesPanelViewModel>();
            myCourses.LoadedCommand.Execute();
            await Wait.Until(() => !myCourses.IsBusy);
            return myCourses;
        }

        private static string[] Titles(MyCoursesPanelViewModel myCourses)
        {
            // Each role group becomes "RoleTitle:id,id", for example "我主讲的课堂(3):c1,c2,c5"; an
            // empty group gives just its title and a colon, as in "其他课堂:".
            return myCourses.ShowingRoleCourses.Select(g => g.RoleTitle + ":" + string.Join(",", g.Courses.Select(c => c.Model.Id))).ToArray();
        }

        [Fact]
        public async Task MyCourses_OfTheCurrentTermAndDomain_AreGroupedByRole_AndFollowTheChosenTerm()
        {
            var host = await ClientHost.LogInToDomain("teacher1", "1");

            var myCourses = await LoadedMyCourses(host);

            Assert.Equal("201402", myCourses.CurrentTerm.TermId);
            Assert.Equal(new[] { "我主讲的课堂(3):c1,c2,c5" }, Titles(myCourses));
            Assert.Equal("1", myCourses.CurrentReign.Model.ReignId);

            // Setting the term alone starts a reload; the wait that follows is needed because the
            // reload is asynchronous and IsBusy covers it.
            myCourses.CurrentTerm = myCourses.Terms.Single(t => t.TermId == "201403");
            await Wait.Until(() => !myCourses.IsBusy);

            Assert.Equal(new[] { "我主讲的课堂(1):c3" }, Titles(myCourses));
        }

        [Fact]
        public async Task DepartmentsCurriculaAndTheirCourses_AreListedForTheDomainAndTerm()
        {
            var host = await ClientHost.LogInToDomain("student1", "1");
            var departments = host.Resolve<DepartmentCoursesPanelViewModel>();

            departments.LoadedCommand.Execute();
            // These lists have no busy flag to wait on, so each wait watches for the expected
            // count instead.
            await Wait.Until(() => departments.DepartmentList.Count == 2);
            departments.CurrentDepartment = departments.DepartmentList.Single(d => d.Model.Code == "CS");
            await Wait.Until(() => departments.DepartmentCurricula.Count == 2);
            // Chosen while the first still loads, the second curriculum's courses are the ones listed.
            departments.CurrentCurriculum = departments.DepartmentCurricula.Single(c => c.Model.CurriculumName == "操作系统");
            // The second choice is made before the first curriculum's courses arrive, so the
            // assertion checks that the later choice wins over a late reply.
            departments.CurrentCurriculum = departments.DepartmentCurricula.Single(c => c.Model.CurriculumName == "数据结构");
            await Wait.Until(() => departments.CurriculumCourses.Count == 2);

            Assert.Equal(new[] { "计算机学院", "数学学院" }, departments.DepartmentList.Select(d => d.Model.Name));
            // student1 is a student in c1; c5 carries the role COURSE_INVISIABLE.
            Assert.Equal(new[] { "c1:Student", "c5:COURSE_INVISIABLE" }, departments.CurriculumCourses.Select(c => c.Model.Id + ":" + c.Role));
        }

        [Fact]
        public async Task MasterDepartmentCourses_AreTheDepartmentsCoursesOfTheDomainAndTerm()
        {
            var host = await ClientHost.LogInToDomain("teacher1", "5");
            // Loading my courses first sets the current domain, which the master panel reads for
            // its departments.
            await LoadedMyCourses(host);
            var master = host.Resolve<MasterDepartmentCoursesPanelViewModel>();

            master.LoadedCommand.Execute();
            await Wait.Until(() => master.DepartmentList.Count == 1);
            master.CurrentDepartment = master.DepartmentList.Single();
            await Wait.Until(() => master.DepartmentCourses.Count == 1);

            Assert.Equal("继续教育学院", master.DepartmentList.Single().Model.Name);
            Assert.Equal("Python 入门", master.DepartmentCourses.Single().Model.Title);
        }

        [Fact]
        public async Task JoinedCourse_ShowsInMyCourses_ItsMembersListTheStudentInHisClass_AndLeavesThemOnExit()
        {
            var host = await ClientHost.LogInToDomain("student2", "1");
            var webApi = host.Resolve<ICourseCenterWebApiService>();
            var myCourses = await LoadedMyCourses(host);
            Assert.DoesNotContain(myCourses.MyAllCourses, c => c.Model.Id == "c5");

            await webApi.JoinCourse("c5");
            // Reloading refreshes the same panel instance, which the next line reads through the
            // variable captured before the join.
            await LoadedMyCourses(host);
            Assert.Equal(UserSakaiRoleEnum.Student, myCourses.MyAllCourses.Single(c => c.Model.Id == "c5").Role);
            await host.EnterCourse("c5");
            var classes = host.Resolve<ICourseMemberBusinessService>().CourseClasses;
            Assert.Equal(new[] { "CS02-1:student2" }, classes.Select(c => c.ClassCode + ":" + string.Join(",", c.Students.Select(s => s.Model.Id))));

            // Exiting restores c5 to not joined for the other tests on the shared server.
            await webApi.ExitCourse("c5");
            await LoadedMyCourses(host);
            Assert.DoesNotContain(myCourses.MyAllCourses, c => c.Model.Id == "c5");
        }

        [Fact]
        public async Task ManagerJoin_MakesTheAdministratorAMember_UntilExit()
        {
            var host = await ClientHost.LogInToDomain("uradmin", "1");
            var webApi = host.Resolve<ICourseCenterWebApiService>();

            await webApi.ManagerJoinCourse("c2");
            // The role is read before the exit and asserted after it, so a failing assertion
            // cannot leave the administrator a member of c2.
            var role = (await webApi.GetMyCourses("201402")).Single(c => c.Id == "c2").UserRole;
            await webApi.ExitCourse("c2");

            Assert.Equal(UserSakaiRoleEnum.Administrator, role);
            Assert.Empty(await webApi.GetMyCourses("201402"));
        }

        [Fact]
        public async Task AddedNotice_IsListed_UrgentOnesFirst()
        {
            var host = await ClientHost.LogInToDomain("admin", "1");
            var notices = host.Resolve<NoticePanelViewModel>();
            notices.LoadedCommand.Execute();
            // Passes the static IsLoginAdmin method as the polled condition, so the notices are
            // added only once the admin login is known.
            await Wait.Until(NoticePanelViewModel.IsLoginAdmin);
            // A Guid suffix makes each content unique, so notices left by earlier runs on the same
            // server are never matched.
            var ordinary = "普通公告 " + Guid.NewGuid();
            var urgent = "紧急公告 " + Guid.NewGuid();

            // The first argument becomes the notice's MessageSource; the assertions show that "11"
            // marks the urgent notice and "1" the ordinary one.
            NoticePanelViewModel.AddNotice("1", ordinary);
            NoticePanelViewModel.AddNotice("11", urgent);
            notices.UpdateNoticeList();
            // The wait is for the ordinary notice, which the ordering puts after the urgent one.
            await Wait.Until(() => notices.noticesList.Any(n => n.noticeModel.MessageContent == ordinary));

            var listed = notices.noticesList.Select(n => n.noticeModel).ToList();
            Assert.Equal("11", listed.Single(n => n.MessageContent == urgent).MessageSource);
            Assert.Equal("1", listed.Single(n => n.MessageContent == ordinary).MessageSource);
            Assert.True(listed.FindIndex(n => n.MessageContent == urgent) < listed.FindIndex(n => n.MessageContent == ordinary));
            Assert.Equal("通告内容：" + urgent, notices.noticesList.Single(n => n.noticeModel.MessageContent == urgent).ContextMenuTitle);
        }

        private static async Task<ClientHost> EnterC5AsTeacher()
        {
            var host = await ClientHost.LogInToDomain("teacher1", "1");
            await host.EnterCourse("c5");
            return host;
        }

        [Fact]
        public async Task CourseInfo_DescriptionChiefTeacherAndSyllabus_AreEditedAndReadBack()
        {
            var host = await EnterC5AsTeacher();
            var courseInfo = host.Resolve<CourseInfoPanelViewModel>();
            var edits = host.Resolve<ICourseInfoWebApiService>();
            var teacherDialog = host.Resolve<CourseTeacherModifyMessageBoxViewModel>();
            var description = "课堂简介 " + Guid.NewGuid();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllText(path, "syllabus");
            var cloud = FileTransferUtilities.UploadFile(path, p => { });
            var registration = new JsonAttachmentRegistrationModel();
            registration.FillWithCloudProcessInfoModel(cloud, "teacher1", "教学大纲.pdf");
            // The syllabus is a real upload: a temporary .pdf is sent to the cloud, then
            // registered as an attachment of c5 to obtain the file id the course info refers to.
            var syllabusId = (await host.Resolve<IAttachmentWebApiService>().RegisterAttachment(registration, "c5")).FileId;

            await edits.ModifyCourseDescription("c5", description);
            await edits.ModifyCourseSyllabus("c5", syllabusId);
            var refreshed = 0;
            courseInfo.PropertyChanged += (s, e) => refreshed++;
            courseInfo.UpdateDetail();
            // The equality waits need exactly one change notification per UpdateDetail call; a
            // second notification from one call would let the count skip past the value being
            // awaited.
            await Wait.Until(() => refreshed == 1);
            courseInfo.UpdateDetail();
            await Wait.Until(() => refreshed == 2);
            teacherDialog.InitializeCourseInfo();
            await edits.ModifyCourseTeacher("c5", teacherDialog.Teachers.Single(t => t.Model.Id == "teacher2").Model.Id);
            var chiefTeacher = (await host.Resolve<ICourseCenterWebApiService>().GetMyCourses("201402")).Single(c => c.Id == "c5").ChiefTeacherName;
            // The chief teacher is read back as 陈老师 for teacher2, then set back to teacher1 before
            // any assertion runs.
            await edits.ModifyCourseTeacher("c5", "teacher1");

            Assert.Equal(description, courseInfo.CurrentCourse.CourseDetail.Description);
            Assert.Equal(2, teacherDialog.Teachers.Count);
            Assert.True(courseInfo.CurrentCourse.CourseDetail.HasSyllabus);
            Assert.Equal(syllabusId, courseInfo.CurrentCourse.CourseDetail.Model.SyllabusFileId);
            // SelectedTeacher was set by InitializeCourseInfo before the change, so it still shows
            // teacher1.
            Assert.Equal("teacher1", teacherDialog.SelectedTeacher.Model.Id);
            Assert.Equal("陈老师", chiefTeacher);
        }

        [Fact]
        public async Task CourseInfoEdits_WhileOneRuns_AreDropped_WithoutReleasingItsLock()
        {
            var host = await EnterC5AsTeacher();
            var courseInfo = host.Resolve<CourseInfoPanelViewModel>();
            var file = new FileModel { Id = "f1" };
            var running = new TaskCompletionSource<bool>();
            var calls = new List<string>();

            // This call is not awaited; its delegate returns a task that stays pending until
            // SetResult, so it holds the edit lock. It receives the course id and the attachment
            // id, which is why the recorded call is "c5/f1".
            var first = courseInfo.ModifyInfo((course, attachment) => { calls.Add(course + "/" + attachment); return running.Task; }, file);
            // Made while the first edit runs, this edit and the next one complete without calling
            // their delegates.
            await courseInfo.ModifyInfo((course, attachment) => { calls.Add("second"); return Task.FromResult(0); }, file);
            await courseInfo.ModifyInfo((course, attachment) => { calls.Add("third"); return Task.FromResult(0); }, file);
            running.SetResult(true);
            await first;
            // Made after the first edit finished, this edit runs, so the lock was released.
            await courseInfo.ModifyInfo((course, attachment) => { calls.Add("after"); return Task.FromResult(0); }, file);

            Assert.Equal(new[] { "c5/f1", "after" }, calls);
        }

        /// <summary>
        /// Stands in for the WPF dispatcher's context, to which an async void method posts what it
        /// throws (the dispatcher would crash the program with it).
        /// </summary>
        private class DispatcherContext : SynchronizationContext
        {
            /// <summary>
            /// Completed with the first exception posted, or with null when the async void method
            /// completes without throwing; TrySetResult keeps whichever comes first.
            /// </summary>
            public readonly TaskCompletionSource<Exception> Ended = new TaskCompletionSource<Exception>();

            public override void Post(SendOrPostCallback d, object state)
            {
                // Runs the callback inline on the calling thread, so continuations of the async
                // void method run here and what it throws is caught.
                try { d(state); } catch (Exception e) { Ended.TrySetResult(e); }
            }

            public override void OperationCompleted() { Ended.TrySetResult(null); }
        }

        [Fact]
        public async Task CourseInfo_DetailThatFailsToReload_ThrowsNothingAtTheDispatcher_AndStays()
        {
            var host = await EnterC5AsTeacher();
            var courseInfo = host.Resolve<CourseInfoPanelViewModel>();
            var detail = courseInfo.CurrentCourse.CourseDetail.Model;
            // A course gone from the server: its detail request fails.
            courseInfo.CurrentCourse.Model.Id = "removed";
            var dispatcher = new DispatcherContext();
            var previous = SynchronizationContext.Current;

            // The async void UpdateDetail captures the context when it starts, so restoring the
            // previous context right after the call leaves the capture in place.
            SynchronizationContext.SetSynchronizationContext(dispatcher);
            courseInfo.UpdateDetail();
            SynchronizationContext.SetSynchronizationContext(previous);

            // A null result means the method completed and posted no exception to the context.
            Assert.Null(await dispatcher.Ended.Task);
            // The failed reload leaves the same detail object in place.
            Assert.Same(detail, courseInfo.CurrentCourse.CourseDetail.Model);
        }

        [Theory]
        [InlineData("student1", new[] { "我学习的课堂(2):c1,c2" })]
        [InlineData("assistant1", new[] { "其他课堂:", "我担任助教的课堂(1):c1" })]
        public async Task MyCourses_AreGroupedByTheUsersRoleInEach_WithTheEmptyGroupOfItsCasRole(string userName, string[] groups)
        {
            var host = await ClientHost.LogInToDomain(userName, "1");

            var myCourses = await LoadedMyCourses(host);

            // assistant1 also gets the empty "其他课堂:" group ahead of the assistant group, as the
            // inline data shows.
            Assert.Equal(groups, Titles(myCourses));
        }

        [Theory]
        [InlineData(AppEnum.Mooc, "student1", 3)]
        [InlineData(AppEnum.CloudDisk, "student1", 0)]
        [InlineData(AppEnum.CloudDisk, "assistant1", 1)]
        public async Task MyCoursesRule_OfTheCloudDiskClient_KeepsOnlyTheCoursesTaught(AppEnum app, string userName, int count)
        {
            // App is static and shared by every test in the collection, so it is reset to Mooc in
            // the finally block even when an assertion fails.
            AppConfigurationManager.App = app;
            try
            {
                var host = await ClientHost.LogInToDomain(userName, "1");
                var myCourses = await LoadedMyCourses(host);

                // The cloud-disk client keeps only courses taught: student1 has none, assistant1
                // one, while Mooc lists all three of student1's.
                Assert.Equal(count, myCourses.MyAllCourses.Count);
            }
            finally
            {
                AppConfigurationManager.App = AppEnum.Mooc;
            }
        }

        [Fact]
        public void Terms_AreFixed_TheCurrentOneAndTheTermHostsComeFromTheSettings()
        {
            // No login is needed; terms come from the settings alone.
            var host = new ClientHost();
            var terms = host.Resolve<ITermService>().GetTerms();
            var business = host.Resolve<ICourseCenterBusinessService>();
            var current = business.CurrentTerm;
            var changed = 0;
            business.CurrentTermChanged += (s, e) => changed++;

            // The first term is 201302, so changing to it from the current 201402 raises
            // CurrentTermChanged once.
            business.SetCurrentTerm(business.Terms.First());

            // The list keeps the settings' order rather than sorting, and the current term 201402
            // comes last.
            Assert.Equal(new[] { "201302", "201401", "201403", "201402" }, terms.Select(t => t.TermId));
            // Forum URLs are the base address plus the term id and a slash, while 201302's quiz
            // URL is the bare base address.
            Assert.Equal(StandInServer.BaseAddress + "201402/", terms.Single(t => t.TermId == "201402").ForumUrl);
            Assert.Equal(StandInServer.BaseAddress, terms.Single(t => t.TermId == "201302").QuizUrl);
            Assert.Equal("201302", business.CurrentTerm.TermId);
            Assert.Equal(1, changed);
            // current was captured before SetCurrentTerm, so it is the default term from the
            // settings.
            Assert.Equal("2014年秋", current.TermTitle);
        }
    }
}
