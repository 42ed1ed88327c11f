/*
 * Loads notices from an HTTP notice server whose base address comes from appSettings, and offers
 * static helpers to add a notice, change a notice's type and open the add-notice window.
 * LoadedCommand runs OnLoaded, which calls UpdateNoticeList. That method fetches the two notice
 * lists on pool threads and rebuilds noticesList with the important ones first. It then calls
 * GetLoginInfo, which copies the signed-in user into static fields. IsLoginAdmin and AddNotice
 * read those fields, so they depend on a successful load having happened first. The department and
 * curriculum selection is kept in the inner business service, not here.
 */
using Microsoft.Practices.Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Client.CourseCenter.Interface;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.Extensions;
using CommonServiceLocator;
using Client.CourseCenter.ViewModel;
using Microsoft.Practices.Prism.ViewModel;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using PublishLogger;
using Model;

namespace Client.CourseCenter.Panel
{
    public class NoticePanelViewModel
    {
        private readonly ICourseCenterWebApiService _courseCenterWebApiService;
        private readonly IMyCoursesRule _myCoursesRule;
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly ICourseCenterInnerBusinessService _courseCenterInnerBusinessService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        /// <summary>
        /// Guards UpdateNoticeList against overlapping refreshes, so a second Loaded while a fetch
        /// is still pending returns at once instead of filling the list twice.
        /// </summary>
        private bool _locked;

        /// <summary>
        /// Both this property and CurrentCurriculum below read and write through the inner business
        /// service, so every holder of that service sees the same selection; this view model keeps
        /// no copy.
        /// </summary>
        public DepartmentViewModel CurrentDepartment
        {
            get { return _courseCenterInnerBusinessService.CurrentDepartment; }
            set
            {
                _courseCenterInnerBusinessService.SetCurrentDepartment(value);
            }
        }

        public CurriculumViewModel CurrentCurriculum
        {
            get { return _courseCenterInnerBusinessService.CurrentCurriculum; }
            set
            {
                _courseCenterInnerBusinessService.SetCurrentCurriculum(value);
            }
        }

        public ObservableCollection<CurriculumViewModel> DepartmentCurricula { get; set; }
        public ObservableCollection<NoticeViewModel> noticesList { get; set; }
        public ObservableCollection<CourseViewModel> CurriculumCourses { get; set; }
        public DelegateCommand LoadedCommand { get; set; }

        public NoticePanelViewModel(ICourseCenterWebApiService courseCenterWebApiService, IMyCoursesRule myCoursesRule, ILoginBusinessService loginBusinessService,
            ICourseCenterInnerBusinessService courseCenterInnerBusinessService, ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseCenterWebApiService = courseCenterWebApiService;
            _myCoursesRule = myCoursesRule;
            _loginBusinessService = loginBusinessService;
            _courseCenterInnerBusinessService = courseCenterInnerBusinessService;
            _courseCenterBusinessService = courseCenterBusinessService;
            // This class clears and refills these collections rather than replacing them, so
            // bindings to them stay attached.
            noticesList = new ObservableCollection<NoticeViewModel>();
            DepartmentCurricula = new ObservableCollection<CurriculumViewModel>();
            CurriculumCourses = new ObservableCollection<CourseViewModel>();
            LoadedCommand = new DelegateCommand(OnLoaded);
        }

        void OnLoaded()
        {
            UpdateNoticeList();
        }

        public async void UpdateNoticeList()
        {
            if (_locked) return;
            _locked = true;
            try
            {
                // The requests run off the UI thread, so a slow notice server does not freeze the
                // window.
                ObservableCollection<NoticeModel> notices = await Task.Factory.StartNew(() => GetNotices());
                // The second fetch starts only after the first completes. If either one throws,
                // control jumps to the catch before noticesList.Clear, which leaves the previous
                // list in place.
                ObservableCollection<NoticeModel> importantNotices = await Task.Factory.StartNew(() => GetImportantNotices());
                noticesList.Clear();
                // Results of the type 11 request are added before those of the type 1 request, so
                // they come first in the list. A null result from the deserializer is skipped.
                if (importantNotices != null)
                {
                    foreach (var item in importantNotices)
                    {
                        // Each row gets a fresh NoticeViewModel from the container, filled from
                        // its model by FileWithModel.
                        var noticeViewModel = ServiceLocator.Current.GetInstance<NoticeViewModel>();
                        noticeViewModel.FileWithModel(item);
                        noticesList.Add(noticeViewModel);
                    }
                }
                if (notices != null)
                {
                    foreach (var item in notices)
                    {
                        var noticeViewModel = ServiceLocator.Current.GetInstance<NoticeViewModel>();
                        noticeViewModel.FileWithModel(item);
                        noticesList.Add(noticeViewModel);
                    }
                }
                // Runs only after both fetches succeed. When loading fails, the static login
                // fields keep their previous values, which are empty at start.
                GetLoginInfo();
            }
            catch (Exception e)
            {
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("获取列表时发生错误");

                LogCls.WriteLog(LogCls.LogPath, "<NoticePanelViewModel.UpdateNoticeList>__________" + e.Message.ToString());
            }
            finally
            {
                // Released in finally so that a failed refresh does not block later ones.
                _locked = false;
            }
        }

        public string Header
        {
            get { return "公告通知"; }
        }

        /// <summary>
        /// Copies of the current user kept in static fields, so every instance shares them and the
        /// static helpers below can read them without an instance. In this class they are filled
        /// only by GetLoginInfo.
        /// </summary>
        public static string loginRole = string.Empty;
        public static string loginId = string.Empty;
        public static string loginName = string.Empty;
        public static string userID = string.Empty;
        public static string userPSW = string.Empty;

        public void GetLoginInfo()
        {
            loginRole = this._loginBusinessService.CurrentUser.Model.CasRoleId;//用户类型
            loginId = this._loginBusinessService.CurrentUser.Model.UserName;
            loginName = this._loginBusinessService.CurrentUser.Model.RealName;//姓名    
            userID = this._loginBusinessService.InputUserName;
            userPSW = this._loginBusinessService.InputPassword;
        }

        /// <summary>
        /// Compares the stored role with RoleClass.roleAdmin using ordinal string equality. Before
        /// GetLoginInfo has run, loginRole is empty, so the result is false.
        /// </summary>
        public static bool IsLoginAdmin()
        {
            if (NoticePanelViewModel.loginRole == RoleClass.roleAdmin)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 公告服务器的地址，取自 appSettings 的 NoticeServerBaseAddress
        /// </summary>
        private static string NoticeServerBaseAddress
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["NoticeServerBaseAddress"]; }
        }

        public static ObservableCollection<NoticeModel> GetNotices()
        {
            // If the appSetting is missing, the concatenation yields only the relative path and
            // new Uri throws before the try, so that failure is not logged here.
            string url = NoticeServerBaseAddress + @"getSystemMessage.json?start=0&type=1";
            HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
            // Timeout is in milliseconds, so 500000 allows about 500 seconds before GetResponse
            // throws a WebException. The POST carries only query parameters and no body.
            request.Timeout = 500000;
            request.Method = @"POST";

            try
            {
                using (WebResponse wr = request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(wr.GetResponseStream(), Encoding.UTF8))
                    {
                        string strOutHtml = sr.ReadToEnd();
                        // Strips the wrapper object to leave the bare array. For example,
                        // {"ids":[...],"messageCnt":5} becomes [...] after this Replace and the
                        // Remove below.
                        strOutHtml = strOutHtml.Replace("{\"ids\":", "");
                        int messageCntIndex = strOutHtml.IndexOf(",\"messageCnt\"");
                        // If the marker is absent, IndexOf returns -1 and Remove throws
                        // ArgumentOutOfRangeException, which is logged and rethrown like any other
                        // failure.
                        strOutHtml = strOutHtml.Remove(messageCntIndex);
                        ObservableCollection<NoticeModel> source = JsonConvert.DeserializeObject<ObservableCollection<NoticeModel>>(strOutHtml);
                        return source;
                    }
                }

            }
            catch (Exception e)
            {
                LogCls.WriteLog(LogCls.LogPath, "<NoticePanelViewModel.GetNotices>__________" + e.Message.ToString());
                // Rethrows after logging so that UpdateNoticeList sees the failure and reports it
                // to the user.
                throw;
            }
        }

        /// <summary>
        /// Uses the same request and parsing as GetNotices, differing only in the type parameter
        /// (11 instead of 1).
        /// </summary>
        public static ObservableCollection<NoticeModel> GetImportantNotices()
        {
            string url = NoticeServerBaseAddress + @"getSystemMessage.json?start=0&type=11";
            HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
            request.Timeout = 500000;
            request.Method = @"POST";

            try
            {
                using (WebResponse wr = request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(wr.GetResponseStream(), Encoding.UTF8))
                    {
                        string strOutHtml = sr.ReadToEnd();
                        strOutHtml = strOutHtml.Replace("{\"ids\":", "");
                        int messageCntIndex = strOutHtml.IndexOf(",\"messageCnt\"");
                        strOutHtml = strOutHtml.Remove(messageCntIndex);
                        ObservableCollection<NoticeModel> source = JsonConvert.DeserializeObject<ObservableCollection<NoticeModel>>(strOutHtml);
                        return source;
                    }
                }

            }
            catch (Exception e)
            {
                LogCls.WriteLog(LogCls.LogPath, "<NoticePanelViewModel.GetImportantNotices>__________" + e.Message.ToString());
                throw;
            }
        }

        /// <summary>
        /// Together these two fields track the add-notice window that SetContent opens.
        /// </summary>
        public static bool isWindowShowing = false;
        public static AddNewNotice addNewNoticeFrom;
        /// <summary>
        /// Sends the id and content of NoticePanel.currentNotice with the given type to the update
        /// endpoint and returns the raw response body. Content is escaped with EscapeDataString,
        /// and null becomes empty. Id and type go in as given. There is no try/catch, so network
        /// errors reach the caller.
        /// </summary>
        public static string SetNoticeImportant(string type)
        {
            string id = NoticePanel.currentNotice.id;
            string content = Uri.EscapeDataString(NoticePanel.currentNotice.MessageContent ?? string.Empty);
            string messageType = type;

            String url = NoticeServerBaseAddress + @"updateSysMessage.json?id=" + id + "&content=" + content + "&type=" + messageType;
            HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
            request.Timeout = 500000;
            request.Method = @"POST";
            using (WebResponse wr = request.GetResponse())
            {
                using (StreamReader sr = new StreamReader(wr.GetResponseStream(), Encoding.UTF8))
                {
                    string strOutHtml = sr.ReadToEnd();
                    return strOutHtml.ToString();
                }
            }
        }

        public static string AddNotice(string type, string content)
        {
            // messageId and messageReceiver are fixed values, and messageType and messageSource
            // both take type. The sender is loginName, which stays empty unless GetLoginInfo ran
            // first.
            string readId = "1";
            string sendder = Uri.EscapeDataString(NoticePanelViewModel.loginName ?? string.Empty);
            string readder = "0";
            string messageType = type;
            string messageSource = type;
            string messageContent = Uri.EscapeDataString(content ?? string.Empty);
            string url = NoticeServerBaseAddress + @"addMessage.json?messageId=" + readId + "&messageSender=" + sendder + "&messageReceiver=" + readder + "&messageType=" + messageType + "&messageSource=" + messageSource + "&messageContent=" + messageContent;

            HttpWebRequest request = (HttpWebRequest)System.Net.WebRequest.Create(new Uri(url));
            request.Timeout = 500000;
            request.Method = @"POST";
            // Returns the response body unparsed. Failures in GetResponse propagate to the caller.
            using (WebResponse wr = request.GetResponse())
            {
                using (StreamReader sr = new StreamReader(wr.GetResponseStream(), Encoding.UTF8))
                {
                    string strOutHtml = sr.ReadToEnd();
                    return strOutHtml.ToString();
                }
            }
        }

        public static void DeleteNotice()
        {
            MessageBox.Show("暂时未开放删除通知。");
        }

        public static void SetContent()
        {
            // Opens a new window only when none was created yet or the flag says none is showing.
            // After the first call, both conditions fail until other code clears isWindowShowing
            // or addNewNoticeFrom, so repeated calls do nothing.
            if (NoticePanelViewModel.addNewNoticeFrom == null || NoticePanelViewModel.isWindowShowing == false)
            {
                addNewNoticeFrom = new AddNewNotice();
                addNewNoticeFrom.Show();
                isWindowShowing = true;
            }
        }
    }

    /// <summary>
    /// Holds the role names that IsLoginAdmin compares against the user's CasRoleId.
    /// </summary>
    public class RoleClass
    {
        public RoleClass()
        {
        }

        public static string roleTeacher = "teacher";
        public static string roleAdmin = "admin";
        public static string roleStudent = "student";
    }

    public class NoticeType
    {
        public string noticeType = "";
        public string noticeDescribe = "";
        public NoticeType()
        {
        }

        /// <summary>
        /// Declares one list shared by every NoticeType. Nothing in this file fills it.
        /// </summary>
        public static List<NoticeType> noticeTypeList = new List<NoticeType>();
    }
}
