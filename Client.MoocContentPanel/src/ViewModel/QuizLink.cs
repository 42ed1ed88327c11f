/*
 * Opens a course's quiz site in the outer browser after getting the entry URL from a remote quiz
 * web service. GotoLink needs a current course and gathers the user name, real name, role and
 * course id. For students listed under one specific course, it can swap in their own site and a
 * host picked from configuration by user id. It then POSTs to fetch the assessments URL and POSTs
 * a name update whose failure is only logged. Finally it opens the login page and, three seconds
 * later, the assessments page; fetch or navigation failures show an error hint and are logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure.ViewModelInterface;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using System.Net;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Commands;

namespace Client.MoocContentPanel.ViewModel
{
    public class QuizLink : ICourseLinkViewModel
    {
        public string LinkHeader
        {
            get { return "测验"; }
        }
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IOuterBrowserUtility _outerBrowserUtility;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        public List<Func<bool>> Rules { get; private set; }

        public DelegateCommand GotoLinkCommand { get; private set; }

        public QuizLink(ILoginBusinessService loginBusinessService,IOuterBrowserUtility outerBrowserUtility,IMetroMessageBoxService metroMessageBoxService,ICourseCenterBusinessService courseCenterBusinessService)
        {
            _loginBusinessService = loginBusinessService;
            _outerBrowserUtility = outerBrowserUtility;
            _metroMessageBoxService = metroMessageBoxService;
            _courseCenterBusinessService = courseCenterBusinessService;
            GotoLinkCommand = new DelegateCommand(GotoLink);
            
            // Both predicates look for the same QuizLink key, one in CurrentRegin's course links
            // and one in the current term's link list.
            Rules = new List<Func<bool>> 
            {
                () =>
                    _loginBusinessService.CurrentRegin.Model.CourseLinks.Contains("QuizLink")
                    ,() =>
                    _courseCenterBusinessService.CurrentTerm.TermLinks.Contains("QuizLink")
            }; 
        }

        /// <summary>
        /// Warns users of public computers to press the Clear Cookies button at the bottom of the
        /// quiz page before leaving, and to clear cookies and re-enter through the client if they
        /// land in another account.
        /// </summary>
        protected string WarningText
        {
            get
            {
                return "使用公共计算机浏览测验区时，请在离开论坛时请务必点击网页最下方中间的“清除Cookies”," +
                "否则可能会导致下一位使用计算机的用户误用您的账号的情况。"
                + "\r\n" + "若登陆测验区后发现不是自己的账户，请点击网页最下方中间的“清除Cookies”," +
                "关闭浏览器后，重新从云课堂进入测验区。";
            }
        }
        public async void GotoLink()
        {
            var courseViewModel = _courseCenterBusinessService.CurrentCourse;
            if (courseViewModel == null)
            {
                await _metroMessageBoxService.ShowHint("请先进入课堂");
                return;
            }
            //指向第三方webservice获得token返回链接。
            var currentUser = _loginBusinessService.CurrentUser;
            var currentCourse = courseViewModel;
            string userName = currentUser.Model.UserName;
            string chineseName = currentUser.Model.RealName;
            string role = currentCourse.Role.ToString();
            string quizSiteName = currentCourse.Model.Id;
            string quizHost = _courseCenterBusinessService.CurrentTerm.QuizUrl;
            // The shared student data is loaded only while its studentsInfoStr list is empty, so a
            // non-empty list skips the reload.
            if (StudentInfo.studentsInfoStr.Count == 0)
            {
                StudentInfo.SetStudentInfo();
            }
            string stuSiteId = CheckStu(userName, currentCourse.Model.Id);
            // The defaults are replaced only when both the student's site id and a server host are
            // non-empty; otherwise the course id and the term QuizUrl are kept.
            if (!string.IsNullOrEmpty(stuSiteId))
            {
                string serverSiteName = GetQuizSiteName(userName);
                if (!string.IsNullOrEmpty(serverSiteName))
                {
                    quizSiteName = stuSiteId;
                    quizHost = string.Format("http://{0}/", serverSiteName);
                }
            }
            try
            {
                // The blocking HttpWebRequest runs on a task so the caller's thread is not held
                // during a wait of up to 30 seconds.
                List<string> urls = await Task.Factory.StartNew(() =>
                    {
                        HttpWebRequest httpWebRequest = WebRequest.Create(new Uri(string.Format("{0}samigows/user/getAssessmentsUrl/" + userName + "/" + role + "/" + quizSiteName,
                                quizHost))) as HttpWebRequest;
                        httpWebRequest.Timeout = 30000;
                        httpWebRequest.Method = "POST";
                        using (var webResponse = httpWebRequest.GetResponse() as HttpWebResponse)
                        {
                            if (webResponse.StatusCode == HttpStatusCode.OK)
                            {
                                using (var streamReader = new StreamReader(webResponse.GetResponseStream()))
                                {
                                    // Element 0 is the login URL built locally; element 1 is the
                                    // response body, used as-is as the assessments page address.
                                    return new List<string>()
                                    {quizHost + "samigows/user/logIntoSakai/" + userName,streamReader.ReadToEnd()};
                                }
                            }
                            else
                                return null;
                        }
                    });
                // A null result throws on Count and, like a list of any other length, ends in the
                // outer catch.
                if (urls.Count != 2)
                    throw new Exception("返回错误");
                try
                {
                    // The rename result is discarded; only an exception changes the flow, and that
                    // is logged without stopping navigation.
                    await Task.Factory.StartNew(() =>
                        {
                            HttpWebRequest httpWebRequest = WebRequest.Create(new Uri(string.Format("{0}samigows/user/changeName/" + chineseName + "/" + userName,
                                    quizHost))) as HttpWebRequest;
                            httpWebRequest.Timeout = 30000;
                            httpWebRequest.Method = "POST";
                            using (var webResponse = httpWebRequest.GetResponse() as HttpWebResponse)
                            {
                                if (webResponse.StatusCode == HttpStatusCode.OK)
                                {
                                    using (var streamReader = new StreamReader(webResponse.GetResponseStream()))
                                    {
                                        return "OK";
                                    }
                                }
                                else
                                    return "False";
                            }
                        });
                }
                catch (Exception exception)
                {
                    PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<WuService.GotoQuiz-01>__________" + exception.Message.ToString());
                }
                try
                {
                    _outerBrowserUtility.GotoPage(urls[0]);
                    // The login page gets three seconds before the assessments URL opens in the
                    // outer browser.
                    await Task.Delay(3000);
                    _outerBrowserUtility.GotoPage(urls[1]);
                }
                catch (Exception exception)
                {
                    QuizFailedCallBack();
                    PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<QuizLink.GotoLink-01>__________" + exception.Message.ToString());
                }
            }
            catch (Exception exception)
            {
                QuizFailedCallBack();
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<QuizLink.GotoLink-02>__________" + exception.Message.ToString());
            }
        }

        /// <summary>
        /// Being async void, this returns to the caller at its first await, so the caller goes on
        /// to log before the hint is dismissed.
        /// </summary>
        private async void QuizFailedCallBack()
        {
            await _metroMessageBoxService.ShowHint("尝试进入测试区时发生错误");
        }

        /// <summary>
        /// Returns the siteId of the first entry whose userId matches, but only for the one
        /// hard-coded course id; any other course or an unmatched user yields an empty string.
        /// </summary>
        public string CheckStu(string userId, string coureseId)
        {
            string studentsInfoObjAddr = string.Empty;
            if (coureseId == "00000000001701")
            {
                foreach (StuInfo stuInfo in StudentInfo.studentsInfoObj)
                {
                    if (userId == stuInfo.userId)
                    {
                        return stuInfo.siteId;
                    }
                }
            }
            return studentsInfoObjAddr;
        }
        public string GetQuizSiteName(string userId)
        {
            string result = string.Empty;
            // 测验服务器，取自 appSettings 的 QuizServerHosts（逗号分隔的五个主机）
            string[] quizServers = System.Configuration.ConfigurationManager.AppSettings.Get("QuizServerHosts").Split(',');
            // userId must parse as an int or Convert throws, and the setting needs at least five
            // entries. For example, 12 % 5 = 2 picks quizServers[2], while -7 gives -2 and falls
            // to default, returning an empty string.
            switch (Convert.ToInt32(userId) % 5)
            {
                case 0:
                    return quizServers[0];
                case 1:
                    return quizServers[1];
                case 2:
                    return quizServers[2];
                case 3:
                    return quizServers[3];
                case 4:
                    return quizServers[4];
                default:
                    return result;
            }
        }
    }

}
