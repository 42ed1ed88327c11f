/*
 * Builds a fixed list of terms whose forum, forum-service and quiz addresses come from hosts read
 * from appSettings. The hosts must be loaded before GetTerms runs because they are concatenated
 * into each term, and the constructor does this. Each term also carries a function that turns a
 * user id and a subdomain list into a forum id: the first two terms join the user id with the
 * first subdomain, and the later two use the user id alone.
 */
using System;
using System.Collections.Generic;
using Client.CourseCenter.Interface;
using Client.Infrastructure.ViewModel;

namespace Client.CourseCenter.Service
{
    public class TermService : ITermService
    {
        public List<TermViewModel> GetTerms()
        {
            var termList = new List<TermViewModel>()
            {
                new TermViewModel()
                {
                    // The host is concatenated with no separator, so the setting's own trailing
                    // character decides whether the suffix becomes a separate path segment.
                    TermId = "201302",
                    TermTitle = "2013年秋",
                    ForumUrl = _forumHost,
                    ForumServiceUrl = _forumHost + "jsprunWS/",
                    QuizUrl = _quizHost,
                    TermLinks = new List<string>()
                    {"BbsLink","QuizLink"},
                    ForumIdGenerator = Get201302201401ForumId
                },
                new TermViewModel()
                {
                    TermId = "201401",
                    TermTitle = "2014年春",
                    ForumUrl = _forumHost,
                    ForumServiceUrl = _forumHost + "jsprunWS/",
                    QuizUrl = _quizHost,
                     TermLinks = new List<string>()
                    {"BbsLink","QuizLink"},
                    ForumIdGenerator = Get201302201401ForumId
                },
                new TermViewModel()
                {
                    TermId = "201403",
                    TermTitle = "2014年夏",
                    ForumUrl = _forumHost + "201402/",
                    ForumServiceUrl = _forumHost + "jsprunWS201402/",
                    QuizUrl = _quizHost,
                     TermLinks = new List<string>()
                    {"BbsLink","QuizLink"},
                    ForumIdGenerator = GetForumId
                },

                new TermViewModel()
                {
                    TermId = "201402",
                    TermTitle = "2014年秋",
                    ForumUrl = _forumHost + "201402/",
                    ForumServiceUrl = _forumHost + "jsprunWS201402/",
                    QuizUrl = _quizHost,
                     TermLinks = new List<string>()
                    {"BbsLink","QuizLink"},
                    ForumIdGenerator = GetForumId
                }
            };

            // A new list is built on every call, so a caller can change it without affecting
            // others.
            return termList;
        }

        public string CurrentTermId { get; private set; }

        /// <summary>
        /// 论坛和测验服务器的地址，取自 appSettings 的 TermForumBaseAddress 和 TermQuizBaseAddress
        /// </summary>
        private string _forumHost;
        private string _quizHost;

        public TermService()
        {

            InitConfigValue();
        }

        /// <summary>
        /// Calling this again re-reads the settings. A missing key gives null, and concatenating
        /// null yields just the suffix, such as "201402/".
        /// </summary>
        public void InitConfigValue()
        {
            CurrentTermId = System.Configuration.ConfigurationManager.AppSettings.Get("CurrentTermId");
            _forumHost = System.Configuration.ConfigurationManager.AppSettings.Get("TermForumBaseAddress");
            _quizHost = System.Configuration.ConfigurationManager.AppSettings.Get("TermQuizBaseAddress");
        }


        public string Get201302201401ForumId(string userid, string subdomains)
        {
            // For user "u1" and subdomains "a,b" this returns "u1_a". An empty subdomain string
            // splits to one empty item and gives "u1_".
            return userid + '_' + subdomains.Split(',')[0];
        }

        public string GetForumId(string userid, string subdomains)
        {
            // The subdomain list is ignored, so the forum id is just the user id.
            return userid;
        }
    }
}
