/*
 * Checks rules that view models derive from plain models, with no server involved. These rules are
 * the user's role and welcome text, a course role's rights, and how a file is previewed and
 * downloaded.
 */
using Client.Infrastructure;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using Model;
using Model.WebApi;
using Newtonsoft.Json;
using Xunit;

namespace Client.Tests
{
    public class ModelRulesTests
    {
        /// <summary>
        /// The role id is matched without regard to case, so "Teacher" gives teacher. An unknown id
        /// such as "nobody" gives visitor, and its welcome has no title after the name.
        /// </summary>
        [Theory]
        [InlineData("Teacher", UserCasRoleEnum.teacher, "您好，李明教师")]
        [InlineData("student", UserCasRoleEnum.student, "您好，李明同学")]
        [InlineData("nobody", UserCasRoleEnum.visitor, "您好，李明")]
        public void UserCasRole_IsParsedIgnoringCase_AndAnUnknownRoleIsOnlyAVisitor(string casRoleId, UserCasRoleEnum role, string welcome)
        {
            var user = new UserInfoViewModel();
            user.FillWithModel(new UserCasInfoModel { UserName = "liming", RealName = "李明", CasRoleId = casRoleId });

            Assert.Equal(role, user.UserCasRole);
            Assert.Equal(welcome, user.WelcomeString);
        }

        /// <summary>
        /// "ta" and "TeachingAssistant" give the same rights. OWNER_STUDENT is above visitor only,
        /// and COURSE_INVISIABLE is above none.
        /// </summary>
        [Theory]
        [InlineData("ta", false, true, true)]
        [InlineData("TeachingAssistant", false, true, true)]
        [InlineData("Instructor", true, true, true)]
        [InlineData("OWNER_STUDENT", false, false, true)]
        [InlineData("COURSE_INVISIABLE", false, false, false)]
        public void CourseRole_AnyNameOfARoleGivesTheSameRights(string userRole, bool aboveTeacher, bool aboveAssistant, bool aboveVisitor)
        {
            // The model is built from JSON so that userRole goes through the same deserialization
            // as server data.
            var model = JsonConvert.DeserializeObject<CourseModel>("{\"id\":\"c1\",\"userRole\":\"" + userRole + "\"}");
            var course = new CourseViewModel(null);
            course.FillWithModel(model);

            Assert.Equal(aboveTeacher, course.IsAboveTeacher);
            Assert.Equal(aboveAssistant, course.IsAboveAssistant);
            Assert.Equal(aboveVisitor, course.IsAboveVisitor);
        }

        [Fact]
        public void FileViewModel_ChoosesHowAFileIsPreviewedFromItsPreviewType()
        {
            var xps = new FileViewModel();
            xps.FillWithModel(new FileModel { UrlPreview = "/files/1/preview", TypePreview = FileTypeDict.ExtMimeDict["xps"], SizePreview = 10, Size = 20, Url = "/files/1" });
            var video = new FileViewModel();
            video.FillWithModel(new FileModel { UrlPreview = "/files/2/preview", TypePreview = FileTypeDict.ExtMimeDict["wmv"] });
            var refused = new FileViewModel();
            // A UrlPreview equal to UrlUnPassFlag makes CanView false, even though the preview
            // type is xps.
            refused.FillWithModel(new FileModel { UrlPreview = FileViewModel.UrlUnPassFlag, TypePreview = FileTypeDict.ExtMimeDict["xps"] });

            Assert.True(xps.DownloadToView && !xps.LoadToView && xps.CanView());
            Assert.True(video.LoadToView && !video.DownloadToView && video.ReadyToView);
            Assert.False(refused.CanView());

            // Mode picks the source. ForClientPreview uses UrlPreview and SizePreview (10), and
            // ForACopy uses Url and Size (20).
            var preview = new DownloadTaskModel { File = xps, Mode = DownloadMode.ForClientPreview };
            var copy = new DownloadTaskModel { File = xps, Mode = DownloadMode.ForACopy };
            Assert.Equal("/files/1/preview", preview.DownloadUrl);
            Assert.Equal(10, preview.TotalSize);
            Assert.Equal("/files/1", copy.DownloadUrl);
            Assert.Equal(20, copy.TotalSize);
        }
    }
}
