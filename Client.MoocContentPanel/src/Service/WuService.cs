/*
 * Opens the course FAQ board, the course forum, the course quiz site and a separate cloud-disk
 * program for the signed-in user. The three web entry points run blocking HTTP calls on a
 * background task. These calls register the user with the configured server and, for the forum,
 * also create and look up the course's board. Each then yields two URLs: a login page, and a
 * destination page that opens three seconds later. Network and launch failures are logged with a
 * tagged message and reported in a dialog. The user and course are read from the injected login
 * and course-center services at the moment each method runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.MoocContentPanel.Interface;
using MahApps.Metro.Controls.Dialogs;
using Unity;
using Model;
using PublishLogger;


namespace Client.MoocContentPanel.Service
{
    public class WuService : IWuService
    {
        #region Fields

        /// <summary>
        /// 论坛和测验服务器的地址，取自 appSettings 的 ForumBaseAddress 和 TermQuizBaseAddress
        /// </summary>
        public static string ForumHost = System.Configuration.ConfigurationManager.AppSettings.Get("ForumBaseAddress");
        /// <summary>
        /// Used as a bare prefix before relative paths such as "samigows/user/...", so the
        /// configured value must already end with whatever separator those paths need.
        /// </summary>
        public static string QuizHost = System.Configuration.ConfigurationManager.AppSettings.Get("TermQuizBaseAddress");
        /// <summary>
        /// Forum id appended to forumdisplay.jsp by GoToFaq; GoToBbs does not use it and asks the
        /// server for the course's own fid instead.
        /// </summary>
        public static string FaqFid = "315";
        /// <summary>
        /// Awaited before any forum request in GoToFaq and GoToBbs. It tells users on shared
        /// computers to clear the forum cookies, or the next user may end up signed in as them.
        /// </summary>
        protected string WarningText
        {
            get
            {
                return "使用公共计算机浏览论坛时，请在离开论坛时请务必点击网页最下方中间的“清除Cookies”,"
                       + "否则可能会导致下一位使用计算机的用户误用您的账号的情况。\r\n"
                       + "若登陆论坛后发现不是自己的账户，请点击网页最下方中间的“清除Cookies”,"
                       + "关闭浏览器后，重新从云课堂进入论坛。";
            }
        }
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IOuterBrowserUtility _outerBrowserUtility;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        #endregion



        #region Public Properties
        /// <summary>
        /// Read through to the course-center service on every access; null means no course has been
        /// entered, which GotoQuiz and GoToBbs check before doing anything else.
        /// </summary>
        public CourseViewModel CurrentCourse
        {
            get
            {
                return _courseCenterBusinessService.CurrentCourse;
            }
        }
        #endregion
        #region Constructs

        /// <summary>
        /// Only stores the injected services; none of them is called until a public method runs.
        /// </summary>
        public WuService(
            ICourseCenterBusinessService courseCenterBusinessService,
             ILoginBusinessService loginBusinessService,
            IOuterBrowserUtility outerBrowserUtility,
            IMetroMessageBoxService metroMessageBoxService
        )
        {
            _metroMessageBoxService = metroMessageBoxService;
            _courseCenterBusinessService = courseCenterBusinessService;
            _loginBusinessService = loginBusinessService;
            _outerBrowserUtility = outerBrowserUtility;
        }

        #endregion
        #region Public Methods
        /// <summary>
        /// 课程答疑及反馈
        /// </summary>
        public async void GoToFaq()
        {
            // The dialog is awaited, so no request is sent until the user dismisses the warning.
            // The cast requires the application's main window to be a MetroWindow.
            await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, "警告",
                WarningText);
            // Unlike the other entry points there is no course check here, because the target
            // board is fixed by FaqFid.
            UserInfoViewModel user = _loginBusinessService.CurrentUser;
            string userName = user.Model.UserName;
            string realName = user.Model.RealName;
            try
            {
                // The synchronous GetResponse call runs on a task, so the UI thread stays free;
                // the await resumes afterwards on the calling context.
                var result = await Task.Factory.StartNew<List<string>>(() =>
                {
                    HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(string.Format("{0}jsprunWS/services/user/userAdd/", ForumHost)));
                    // Header values go through Base64Utility.ToBase64, as they do for every forum
                    // header except the moderator fid.
                    webRequest.Headers.Add("userName", Base64Utility.ToBase64(userName));
                    webRequest.Headers.Add("nickName", Base64Utility.ToBase64(realName));
                    // Only the status matters; the body is never read. An HTTP error status makes
                    // GetResponse throw a WebException, which the outer catch logs as -02.
                    WebResponse response = webRequest.GetResponse();
                    response.Close();
                    // With ForumHost "h" and user "u" this yields "h/login.jsp?u" and
                    // "h/forumdisplay.jsp?fid=315".
                    return new List<string>() { ForumHost + "/login.jsp?" + userName, ForumHost + "/forumdisplay.jsp?fid=" + FaqFid };
                });
                // Any count other than two is turned into an exception, so the outer catch reports
                // it like a network failure.
                if (result.Count != 2)
                {
                    throw new Exception("返回错误");
                }
                // The FAQ pages are opened by starting processes with the URLs as file names,
                // while GoToBbs and GotoQuiz use IOuterBrowserUtility.
                Process login = new Process();
                login.StartInfo.FileName = result[0];
                login.StartInfo.CreateNoWindow = true;

                Process forum = new Process();
                forum.StartInfo.FileName = result[1];
                try
                {
                    login.Start();
                    // The login page opens first, and the board opens three seconds later.
                    await Task.Delay(3000);
                    forum.Start();
                }
                catch (Exception ex)
                {
                    // This inner catch covers only the process launches; both catches show the
                    // same hint, and the log tags -01 and -02 tell them apart.
                    BbsFailedCallBack();
                    LogCls.WriteLog(LogCls.LogPath, "<WuService.GoToFaq-01>__________" + ex.Message.ToString());
                }
            }
            catch (Exception ex)
            {
                BbsFailedCallBack();
                LogCls.WriteLog(LogCls.LogPath, "<WuService.GoToFaq-02>__________" + ex.Message.ToString());
            }
        }
        public async void GotoQuiz()
        {
            // Without an entered course the user only sees an "enter the classroom first" error;
            // no request is made.
            if (CurrentCourse == null)
            {
                await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, "错误",
                    "请先进入课堂");
            }
            else
            {
                UserInfoViewModel user = _loginBusinessService.CurrentUser;
                CourseViewModel course = CurrentCourse;
                string userName = user.Model.UserName;
                string chineseName = user.Model.RealName;
                // The role's enum name and the course id become path segments of the assessments
                // request.
                string role = course.Role.ToString();
                string quizSiteName = course.Model.Id;
                try
                {
                    var result = await Task.Factory.StartNew<List<string>>(() =>
                    {
                        // For user "u", role name R and course id "c1", this posts to QuizHost +
                        // "samigows/user/getAssessmentsUrl/u/R/c1" with a three-second timeout.
                        // The whole body of an OK response is used as the destination URL.
                        HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(string.Format("{0}samigows/user/getAssessmentsUrl/" + userName + "/" + role + "/" + quizSiteName, QuizHost)));
                        webRequest.Timeout = 3000;
                        webRequest.Method = "POST";
                        using (WebResponse response = webRequest.GetResponse())
                        {
                            if (((HttpWebResponse)response).StatusCode == HttpStatusCode.OK)
                            {
                                using (StreamReader streamreader = new StreamReader(response.GetResponseStream()))
                                {
                                    return new List<string>()
                                                                       {
                                                                           QuizHost + "samigows/user/logIntoSakai/" + userName,
                                                                           streamreader.ReadToEnd()
                                                                       };
                                }
                            }
                            return null;
                        };
                    });
                    if (result.Count != 2)
                    {
                        throw new Exception("返回错误");
                    }
                    try
                    {
                        // Sends the user's real name to the changeName endpoint. Failures here are
                        // only logged as -01 and do not stop the browser steps below.
                        var quizResult = await Task.Factory.StartNew<string>(() =>
                        {
                            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(new Uri(string.Format("{0}samigows/user/changeName/" + userName + "/" + chineseName + "/", QuizHost)));
                            webRequest.Timeout = 3000;
                            webRequest.Method = "POST";
                            using (WebResponse response = webRequest.GetResponse())
                            {
                                if (((HttpWebResponse)response).StatusCode == HttpStatusCode.OK)
                                {
                                    using (StreamReader streamreader = new StreamReader(response.GetResponseStream()))
                                        return "OK";
                                }
                                return "False";
                            };
                        });
                    }
                    catch (Exception ex)
                    {
                        LogCls.WriteLog(LogCls.LogPath, "<WuService.GotoQuiz-01>__________" + ex.Message.ToString());
                    }
                    try
                    {
                        // Opens the login URL, then three seconds later the assessments URL
                        // returned by the server.
                        _outerBrowserUtility.GotoPage(result[0]);
                        await Task.Delay(3000);
                        _outerBrowserUtility.GotoPage(result[1]);
                    }
                    catch (Exception ex)
                    {
                        QuizFailedCallBack();
                        LogCls.WriteLog(LogCls.LogPath, "<WuService.GotoQuiz-02>__________" + ex.Message.ToString());
                    }

                }
                catch (Exception ex)
                {
                    QuizFailedCallBack();
                    LogCls.WriteLog(LogCls.LogPath, "<WuService.GotoQuiz-03>__________" + ex.Message.ToString());
                }
            }
        }
        /// <summary>
        /// Shows a MahApps dialog on the main window. Callers do not wait for it, because the
        /// method is async void, so their log write runs right away.
        /// </summary>
        private async void QuizFailedCallBack()
        {
            await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, "错误", "尝试进入测试区时发生错误");
        }
        /// <summary>
        /// The forum and FAQ failure hint goes through the message box service, not through
        /// DialogManager directly.
        /// </summary>
        private async void BbsFailedCallBack()
        {
            await _metroMessageBoxService.ShowHint("尝试进入疑问/建议反馈区时发生错误");
        }
        public async void GoToBbs()
        {
            if (CurrentCourse == null)
            {
                await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, "错误",
                    "请先进入课堂");
            }
            else
            {
                // The cookie warning is awaited before any user or course data is read or sent.
                await _metroMessageBoxService.ShowHint(WarningText);
                UserInfoViewModel user = _loginBusinessService.CurrentUser;
                CourseViewModel course = CurrentCourse;
                string userName = user.Model.UserName;
                string realName = user.Model.RealName;
                // For title "Math" and chief teacher "T" the board name is "Math[T]"; the course
                // id is sent as siteid to tie the board to the course.
                string forumName = course.Model.Title + "[" + course.Model.ChiefTeacherName + "]";
                string siteid = course.Model.Id;
                try
                {
                    // Three GET requests are sent in this order: register the user, add the
                    // course's forum, then fetch the forum id for the course id. A failing status
                    // on any of them throws and ends in the -02 branch.
                    var result = await Task.Factory.StartNew<List<string>>(() =>
                    {
                        HttpWebRequest webRequest =
                        (HttpWebRequest) WebRequest.Create(new Uri(string.Format("{0}jsprunWS/services/user/userAdd/", ForumHost)));
                        webRequest.Headers.Add("userName", Base64Utility.ToBase64(userName));
                        webRequest.Headers.Add("nickName", Base64Utility.ToBase64(realName));
                        HttpWebRequest forumWebRequest =
                        (HttpWebRequest)
                        WebRequest.Create(new Uri(string.Format("{0}jsprunWS/services/user/forumAdd/", ForumHost)));
                        forumWebRequest.Headers.Add("forumName", Base64Utility.ToBase64(forumName));
                        forumWebRequest.Headers.Add("siteid", Base64Utility.ToBase64(siteid));
                        HttpWebRequest getForumUrl =
                            (HttpWebRequest) WebRequest.Create(new Uri(string.Format("{0}jsprunWS/services/user/getForumBySiteid/", ForumHost)));
                        getForumUrl.Headers.Add("siteid", Base64Utility.ToBase64(siteid));
                        // Each request gets a three-second timeout before its GetResponse call.
                        webRequest.Timeout = 3000;
                        webRequest.Method = "GET";
                        forumWebRequest.Timeout = 3000;
                        forumWebRequest.Method = "GET";
                        getForumUrl.Timeout = 3000;
                        getForumUrl.Method = "GET";
                        WebResponse response = webRequest.GetResponse();
                        response.Close();
                        WebResponse forumAddResponse = forumWebRequest.GetResponse();
                        forumAddResponse.Close();
                        using(HttpWebResponse getForumUrlRes=(HttpWebResponse)getForumUrl.GetResponse())
                        {
                            if(getForumUrlRes.StatusCode==HttpStatusCode.OK)
                            {
                                using (StreamReader reader = new StreamReader(getForumUrlRes.GetResponseStream()))
                                {
                                    // The entire response body is taken as the fid and placed both
                                    // in the destination URL and in the moderator request.
                                    var fid = reader.ReadToEnd();
                                    List<string> res = new List<string>() { ForumHost + "/login.jsp?" + userName, ForumHost + "/forumdisplay.jsp?fid=" + fid };
                                    // Users whose role in the course is above assistant are also
                                    // added as moderators of that board. The fid header is sent as
                                    // read, without Base64 encoding.
                                    if(course.IsAboveAssistant)
                                    {
                                        HttpWebRequest addModerator =
                                            (HttpWebRequest)WebRequest.Create(new Uri(string.Format("{0}jsprunWS/services/user/addModerator/", ForumHost)));
                                        addModerator.Headers.Add("userName", Base64Utility.ToBase64(userName));
                                        addModerator.Headers.Add("fid", fid);
                                        WebResponse addModeratorRes = addModerator.GetResponse();
                                        addModeratorRes.Close();
                                    }
                                    return res;
                                }
                            }
                            return null;
                        };
                        
                    });
                    // Any count other than two is turned into an exception, so the outer catch
                    // reports it.
                    if (result.Count != 2)
                    {
                        throw new Exception("返回错误");
                    }
                    try
                    {
                        // Opens the forum login page first, then the course board three seconds
                        // later.
                        _outerBrowserUtility.GotoPage(result[0]);
                        await Task.Delay(3000);
                        _outerBrowserUtility.GotoPage(result[1]);
                    }
                    catch (Exception ex)
                    {
                        BbsFailedCallBack();
                        LogCls.WriteLog(LogCls.LogPath, "<WuService.GoToBbs-01>__________" + ex.Message.ToString());
                    }
                }
                catch (Exception ex)
                {
                    BbsFailedCallBack();
                    LogCls.WriteLog(LogCls.LogPath, "<WuService.GoToBbs-02>__________" + ex.Message.ToString());
                }
            }
        }
        /// <summary>
        /// Starts the cloud-disk program for teachers and trainers; every other role gets an error
        /// dialog instead.
        /// </summary>
        public async void ShowCloudDisk()
        {
            // CodeBase is the entry assembly's location as a URI. Replacing the executable name
            // points to a sibling file in the same folder; if the entry executable has another
            // name, Replace leaves the path unchanged.
            string codeBase = System.Reflection.Assembly.GetEntryAssembly().CodeBase;
            string cloudDiskPath = codeBase.Replace("Client.MoocApp.exe", "Client.CloudDiskApp.exe");
            // Only the Teacher and Trainer CAS roles may open the disk.
            if (_loginBusinessService.CurrentUser.UserCasRole == UserCasRoleEnum.Teacher ||
                _loginBusinessService.CurrentUser.UserCasRole == UserCasRoleEnum.Trainer)
            {
                // The child process receives the configuration mode and the client version as two
                // space-separated arguments.
                Process diskProcess = new Process
                {
                    StartInfo =
                        {
                            FileName
                                =
                                cloudDiskPath,
                            Arguments =
                                Client.Infrastructure.Configurations.AppConfigurationManager.Mode + " "
                                + Client.Infrastructure.Configurations.AppConfigurationManager.ClientVersion
                        }
                };
                diskProcess.Start();
            }
            else
            {
                await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync((MahApps.Metro.Controls.MetroWindow)Application.Current.MainWindow, "错误",
                "我们发现您不是教师，不能访问网盘");
            }
        }
        #endregion
    }

}
