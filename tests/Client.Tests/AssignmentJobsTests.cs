using System;
using System.ComponentModel;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;
using Client.CourseTabs.Assignment;
using Client.CourseTabs.Assignment.Interface;
using Client.CourseTabs.Assignment.Panel;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Client.Tests.Harness;
using Microsoft.Practices.Prism.Regions;
using Model;
using Model.WebApi;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// J22 assignments for a teacher, J23 for a student, in course c1 of the seed. The dialogs'
    /// OK hides the dialog on the main window first, which Mono lacks: the tests fill the dialog
    /// view models as the dialog services do, then make the calls their OK makes. 查看 is the
    /// dive its OnView makes (the shell's context menu is not here).
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class AssignmentJobsTests
    {
        /// <summary>
        /// Each call builds a new ClientHost, so a test that needs a second user (student2 in the
        /// last test) gets a separate client, and the first host keeps its own session.
        /// </summary>
        private static async Task<ClientHost> InCourse(string userName)
        {
            var host = new ClientHost();
            await host.LogIn(userName, "123456");
            await host.EnterCourse("c1");
            return host;
        }

        /// <summary>The view model of a panel in the assignment tab's region, whose view the module puts there.</summary>
        private static T Panel<T>(ClientHost host)
        {
            // Single throws when no view, or more than one view, in the region has a DataContext
            // of type T, and Cast throws if a view is not a FrameworkElement; either way the test
            // fails before using the panel.
            return (T)host.Resolve<IRegionManager>().Regions[Constants.AssignmentMainRegion].Views.Cast<FrameworkElement>().Single(v => v.DataContext is T).DataContext;
        }

        /// <summary>
        /// Without a UI thread the list fills on a pool thread: a check that meets it being filled
        /// is made again.
        /// </summary>
        /// <summary>Navigates to the panel (its OnNavigatedTo is async void) and waits for the property it raises last.</summary>
        private static async Task Navigated(INotifyPropertyChanged panel, string lastRaised, Action navigate)
        {
            // TrySetResult, not SetResult, because the panel may raise the same property more than
            // once, and a second SetResult would throw inside the handler.
            var done = new TaskCompletionSource<bool>();
            PropertyChangedEventHandler handler = (s, e) => { if (e.PropertyName == lastRaised) done.TrySetResult(true); };
            // The handler is attached before navigate runs, so a raise that happens during
            // navigate, or before the await below, is not missed.
            panel.PropertyChanged += handler;
            navigate();
            // WhenAny returns whichever task finishes first, so Assert.Same fails the test when
            // the 10-second delay wins, that is, when the property was not raised in time.
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(10000)));
            panel.PropertyChanged -= handler;
        }

        private static async Task<StudentAssignmentViewModel> Listed(AssignmentListPanlViewModel list, Func<StudentAssignmentViewModel, bool> which)
        {
            // Single after the wait also fails when the list holds two matching entries, for
            // example the same assignment listed twice after a reload.
            await Wait.Until(() => !list.IsBusy && list.Assignments.Any(which));
            return list.Assignments.Single(which);
        }

        [Fact]
        public async Task Teacher_PublishesEditsAndDeletesAnAssignment()
        {
            var host = await InCourse("teacher1");
            var list = Panel<AssignmentListPanlViewModel>(host);
            var assignments = host.Resolve<ICourseAssignmentBusinessService>();
            var dialog = host.Resolve<AssignmentPublishMessageBoxViewModel>();
            // OnTabNavigated starts the list load, and seeing seed assignment a1 listed shows that
            // the load has finished.
            host.Resolve<AssignmentPanelViewModel>().OnTabNavigated();
            await Listed(list, a => a.Assignment.Model.Id == "a1");

            // 布置作业: a new assignment as CreateAssignment makes it, in the dialog, then OK.
            var created = host.Resolve<AssignmentViewModel>();
            // Begin and end times travel as Java longs (milliseconds since 1970 UTC, per
            // AssignmentRulesTests), here with a 14-day window from now.
            created.FillWithModel(new AssignmentModel { Title = "新作业", BeginTime = DateTime.Now.ConvertToJavaLong(), EndTime = DateTime.Now.AddDays(14).ConvertToJavaLong() });
            created.DetailModel = new AssignmentDetailModel { Content = "输入作业要求" };
            // IsNew true makes OK a publish; the title and description are set after
            // ToBeOpertatedAssignment so that they replace whatever the dialog took from the
            // assignment.
            dialog.IsNew = true;
            dialog.ToBeOpertatedAssignment = created;
            dialog.AssignmentTitle = "第三次作业";
            dialog.AssignmentDescription = "实现二叉树的三种遍历。";
            dialog.EndEdit();
            // PostAssignment is not awaited, so the following Listed is what waits for the new
            // title to reach the list.
            assignments.PostAssignment(dialog.SubmitionModel);
            var published = await Listed(list, a => a.Assignment.Model.Title == "第三次作业");
            // A freshly published assignment shows the not-submitted message, the same one an
            // unsubmitted student state gives in the rules test.
            Assert.Equal("未提交", published.MsgToShow);

            // 修改作业信息: the dialog is filled from the assignment's detail, then OK puts it.
            published.Assignment.DetailModel = await host.Resolve<IAssignmentWebApiService>().GetAssigmentDetail(published.Assignment.Model.Id);
            dialog.IsNew = false;
            dialog.ToBeOpertatedAssignment = published.Assignment;
            Assert.Equal("实现二叉树的三种遍历。", dialog.AssignmentDescription);
            dialog.AssignmentTitle = "第三次作业（修订）";
            // The new end date is a local midnight 21 days ahead; 501 expects exactly that
            // DateTime after the Java-long round trip, which holds only if the conversion keeps
            // local time.
            dialog.EndDate = DateTime.Today.AddDays(21);
            dialog.EndEdit();
            // PutAssignment is also not awaited; the wait for the revised title covers it.
            assignments.PutAssignment(dialog.SubmitionModel, published.Assignment);
            var edited = await Listed(list, a => a.Assignment.Model.Title == "第三次作业（修订）");
            Assert.Equal(DateTime.Today.AddDays(21), edited.Assignment.Model.EndTime.ConvertFromJavaLong());

            // 删除, confirmed.
            assignments.DeleteAssignment(edited.Assignment);
            // The wait checks only that the edited id has gone. 506 then checks that the
            // confirmation shown names the assignment, and 507 that a1 survived, so only the one
            // assignment was removed.
            await Wait.Until(() => !list.IsBusy && list.Assignments.All(a => a.Assignment.Model.Id != edited.Assignment.Model.Id));
            Assert.Contains("作业：第三次作业（修订）", host.MessageBox.Shown);
            Assert.Contains(list.Assignments, a => a.Assignment.Model.Id == "a1");
        }

        [Fact]
        public async Task Teacher_CancelsAnEdit_AndTheAssignmentKeepsTheAttachmentDeletedInIt()
        {
            var host = await InCourse("teacher1");
            var dialog = host.Resolve<AssignmentPublishMessageBoxViewModel>();
            // As the edit dialog's service hands it over: the assignment with its detail and attachments.
            var assignment = host.Resolve<AssignmentViewModel>();
            // The assignment is built as the edit dialog's service hands it over: list model,
            // detail and one uploaded attachment.
            assignment.FillWithModel((await host.Resolve<ICourseAssignmentBusinessService>().GetAssignments()).Single(a => a.Id == "a1"));
            assignment.DetailModel = await host.Resolve<IAssignmentWebApiService>().GetAssigmentDetail("a1");
            var guide = host.Resolve<AssignmentAttachmentFileViewModel>();
            guide.FillWithModel(await FileJobsTests.UploadAttachment(host, FileJobsTests.NewLocalFile("指导书.pdf", "guide")));
            assignment.AttachmentFiles.Add(guide);
            dialog.IsNew = false;
            dialog.ToBeOpertatedAssignment = assignment;

            // DeleteCommand removes the attachment while editing, and CancelEdit must put it back.
            dialog.DeleteCommand.Execute(guide);
            dialog.CancelEdit();

            // Assert.Same requires the very same view model instance to be back, not a rebuilt
            // copy, and Single requires that no other attachment was left or added.
            Assert.Same(guide, assignment.AttachmentFiles.Single());
        }

        [Fact]
        public async Task Student_SubmitsWithAnAttachment_ThenResubmits()
        {
            var host = await InCourse("student1");
            var list = Panel<AssignmentListPanlViewModel>(host);
            var panel = Panel<StudentAssignmentPanelViewModel>(host);
            var dialog = host.Resolve<SubmitAndFeedbackMessageBoxViewModel>();
            var webApi = host.Resolve<IAssignmentWebApiService>();
            host.Resolve<AssignmentPanelViewModel>().OnTabNavigated();
            var mine = await Listed(list, a => a.Assignment.Model.Id == "a2");
            // CurrentStudentAssignment is the property the student panel raises last, so the
            // detail is loaded once this returns.
            await Navigated(panel, "CurrentStudentAssignment", () => host.Resolve<ICourseAssignmentBusinessService>().StudentDiveIntoStudentAssignment(mine));
            Assert.Equal("用两个栈实现一个队列。", panel.CurrentAssignment.DetailModel.Content);
            Assert.Equal("未提交", mine.MsgToShow);

            // 提交作业 with an uploaded attachment; after OK the panel reloads.
            dialog.IsFeedback = false;
            dialog.StudentAssignment = mine;
            // For an unsubmitted assignment the dialog starts with an empty description.
            Assert.Equal(string.Empty, dialog.AssignmentDescription);
            var file = host.Resolve<AssignmentSubmitionAttachmentFileViewModel>();
            file.FillWithModel(await FileJobsTests.UploadAttachment(host, FileJobsTests.NewLocalFile("答案.pdf", "queue")));
            dialog.AttachmentFiles.Add(file);
            dialog.AssignmentDescription = "第一稿";
            Assert.False(mine.IsSubmited);
            // The submission is keyed by assignment id and the current user's name, and its
            // attachment ids are joined with ','.
            await webApi.SubmitAssignment(new StudentAssignmentSubmitionJsonModel { Content = dialog.AssignmentDescription, AttachIds = dialog.AttachmentFiles.Select(f => f.Model.Id).ToList().ConcatWithChar(',') },
                mine.Assignment.Model.Id, host.Resolve<ILoginBusinessService>().CurrentUser.Model.UserName);
            // OnNavigatedTo(null) reloads the panel. The asserts that follow read the same mine
            // object, so the reload must update that view model in place rather than replace it.
            await Navigated(panel, "CurrentStudentAssignment", () => panel.OnNavigatedTo(null));
            Assert.Equal("未评分", mine.MsgToShow);
            Assert.Equal("第一稿", mine.SubmitionDetailModel.Content);
            Assert.Equal("答案.pdf", mine.SubmitedAttachmentFiles.Single().Model.Name);

            // Submitting again starts from the submission and resubmits it.
            dialog.StudentAssignment = mine;
            // Setting StudentAssignment again refills the dialog from the submission: its
            // description and its single attachment.
            Assert.Equal("第一稿", dialog.AssignmentDescription);
            Assert.Single(dialog.AttachmentFiles);
            Assert.True(mine.IsSubmited);
            dialog.AttachmentFiles.Clear();
            // A resubmission is keyed by the submission's id, not the assignment's, and its empty
            // AttachIds must clear the attachment list, as 570 checks.
            await webApi.ResubmitAssignment(new StudentAssignmentSubmitionJsonModel { Content = "第二稿", AttachIds = "" }, mine.SubmitionDetailModel.Id);
            await Navigated(panel, "CurrentStudentAssignment", () => panel.OnNavigatedTo(null));
            Assert.Equal("第二稿", mine.SubmitionDetailModel.Content);
            Assert.Empty(mine.SubmitedAttachmentFiles);
        }

        [Fact]
        public async Task Teacher_WhoseSessionTheServerRefuses_OpensTheSubmissionsAndAWork_WithoutACrash()
        {
            var host = await InCourse("teacher1");
            var teacherPanel = Panel<AssignmentTeacherPanelViewModel>(host);
            var list = Panel<AssignmentListPanlViewModel>(host);
            host.Resolve<AssignmentPanelViewModel>().OnTabNavigated();
            var a1 = await Listed(list, a => a.Assignment.Model.Id == "a1");
            // The teacher's dive loads the classes of a1 with their students;
            // CourseAssignmentClasses is the property raised last.
            await Navigated(teacherPanel, "CourseAssignmentClasses", () => host.Resolve<ICourseAssignmentBusinessService>().TeacherDiveIntoAssignment(a1));
            // The server no longer knows the session and answers 401.
            host.Resolve<IClientTokenService>().GetHttpClient().DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", "expired");

            // There are no asserts beyond the waits: the test passes if the reload and the dive
            // into a work still raise their last property within 10 seconds while the server
            // answers 401. First also needs at least one student in some class.
            await Navigated(teacherPanel, "CourseAssignmentClasses", () => teacherPanel.OnNavigatedTo(null));
            var work = teacherPanel.CourseAssignmentClasses.SelectMany(c => c.Students).First();
            await Navigated(Panel<StudentAssignmentPanelViewModel>(host), "CurrentStudentAssignment", () => work.DiveIntoStudentAssignmentCommand.Execute());
        }

        [Fact]
        public async Task Teacher_SeesSubmissionsByClassAndStatus_GradesAndGivesFeedback_StudentReadsBoth()
        {
            var host = await InCourse("teacher1");
            var teacherPanel = Panel<AssignmentTeacherPanelViewModel>(host);
            var list = Panel<AssignmentListPanlViewModel>(host);
            var webApi = host.Resolve<IAssignmentWebApiService>();
            host.Resolve<AssignmentPanelViewModel>().OnTabNavigated();
            var a1 = await Listed(list, a => a.Assignment.Model.Id == "a1");
            await Navigated(teacherPanel, "CourseAssignmentClasses", () => host.Resolve<ICourseAssignmentBusinessService>().TeacherDiveIntoAssignment(a1));
            var classes = teacherPanel.CourseAssignmentClasses;
            // Classes are matched by code prefix, and Single requires exactly one class per
            // prefix.
            var cs01 = classes.Single(c => c.ClassCode.StartsWith("CS01"));
            var cs02 = classes.Single(c => c.ClassCode.StartsWith("CS02"));
            // With the not-submitted filter, CS01 shows only student1; with the ungraded filter,
            // CS02 shows only student2, as seeded for a1.
            cs01.ShowUnsubmitedStudentCommand.Execute();
            Assert.Equal("student1", cs01.OnShowingStudents.Single().Student.Model.Id);
            cs02.ShowUngratedStudentCommand.Execute();
            var work = cs02.OnShowingStudents.Single();
            Assert.Equal("student2", work.Student.Model.Id);

            // 查看 the student's work, then 评分 and 反馈 on it.
            var studentPanel = Panel<StudentAssignmentPanelViewModel>(host);
            await Navigated(studentPanel, "CurrentStudentAssignment", () => work.DiveIntoStudentAssignmentCommand.Execute());
            Assert.Equal("单链表的实现见附件。", work.SubmitionDetailModel.Content);
            var grading = host.Resolve<GradingMessageBoxViewModel>();
            grading.StudentAssignment = work;
            // The grading dialog starts at 80 for this work, before the grade is changed.
            Assert.Equal(80, grading.GradePoint);
            grading.GradePoint = 92.5;
            // The grade goes to the web API with the submission id and the student's id, and the
            // feedback is keyed by the submission id.
            await webApi.GradeAssignment(work.SubmitionDetailModel.Id, work.Student.Model.Id, grading.GradePoint.ToString());
            var feedback = host.Resolve<SubmitAndFeedbackMessageBoxViewModel>();
            feedback.IsFeedback = true;
            feedback.StudentAssignment = work;
            feedback.AssignmentDescription = "删除结点时没有释放内存。";
            await webApi.SubmiteFeedback(new StudentAssignmentSubmitionFeedbackJsonModel { Content = feedback.AssignmentDescription, AttachIds = "" }, work.SubmitionDetailModel.Id);
            // After the teacher panel reloads, the graded filter on cs02 must show the work with
            // the score message, in the format the rules test gives for a graded state.
            await Navigated(teacherPanel, "CourseAssignmentClasses", () => teacherPanel.OnNavigatedTo(null));
            cs02.ShowGratedStudentCommand.Execute();
            Assert.Equal("得分：92.5", cs02.OnShowingStudents.Single().MsgToShow);

            // The student reads his grade and the feedback.
            var student = await InCourse("student2");
            var studentList = Panel<AssignmentListPanlViewModel>(student);
            var panel = Panel<StudentAssignmentPanelViewModel>(student);
            student.Resolve<AssignmentPanelViewModel>().OnTabNavigated();
            var his = await Listed(studentList, a => a.Assignment.Model.Id == "a1");
            Assert.Equal("得分：92.5", his.MsgToShow);
            await Navigated(panel, "CurrentStudentAssignment", () => student.Resolve<ICourseAssignmentBusinessService>().StudentDiveIntoStudentAssignment(his));
            Assert.Equal("删除结点时没有释放内存。", his.SubmitionDetailModel.Feedback);
        }
    }
}
