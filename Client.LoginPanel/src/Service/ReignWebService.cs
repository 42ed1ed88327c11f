/*
 * Supplies a fixed, in-memory catalogue of seven ReignModel configurations through
 * IReignWebService; nothing here reads from the network or from a file. Each entry chooses, by
 * string name, which course-center modules, course tabs, course links and user fields the client
 * works with, and which user fields are submitted. Every call builds the whole catalogue again, so
 * callers get lists they can change without affecting later calls.
 */
using System.Collections.Generic;
using System.Net.Http;
using MahApps.Metro.Controls;
using Model.WebApi;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using CommonServiceLocator;
using Client.LoginPanel.Interface;

namespace Client.LoginPanel.Service
{
    /// <summary>
    /// Has no fields or state, so every instance returns equal data.
    /// </summary>
    public class ReignWebService:IReignWebService
    {
        /// <summary>
        /// Returns seven entries with ReignId values "1" through "7". The ids are strings, so a
        /// lookup must compare with "5" and not the number 5. The module, tab, link and property
        /// names are plain strings that the compiler does not check, so each must be kept exactly
        /// as written, including "Deparment". Adding an entry means keeping the rules described in
        /// the comment below.
        /// </summary>
        public IEnumerable<ReignModel> GetReigns()
        {
            // Every entry keeps these rules: each name in UserSubmitProperties also appears in
            // UserShowingProperties, and field names use the same names as the registration units
            // report, such as "Qq" and "Email". Entries "1", "6" and "7" differ only in id and
            // name, but for the academic-office announcements entry "1" shows. Entry "2" adds "Wechat" to the shown and submitted fields and uses
            // MasterDepartmentCoursesPanel. Entry "3" drops DepartmentCoursesPanel,
            // TotalScorePanel and QuizLink, lists its tabs in a different order, and submits only
            // "Email". Entry "4" drops DepartmentCoursesPanel and QuizLink, and shows and submits
            // only "Email". Entry "5" uses MasterDepartmentCoursesPanel and collects Sex,
            // Occupation, Institution, Position and InterestedCourses instead of Phone and Qq.
            return new List<ReignModel>()
            {
                new ReignModel()
                {
                    // Only entry "5" sets AllowRegister to true; the other six set it to false.
                    // Entry "5" also shows six fields but submits five: Email is shown there but
                    // not submitted, unlike entry "4", which both shows and submits only Email.
                    AllowRegister = false,
                    ReignId="1",
                    ReignName="本科生教学",
                    CourseCenterModules = new List<string>(){"MyCoursesPanel","NoticePanel","DepartmentCoursesPanel","WeiXinAnnoucementPanel"},
                    CourseTabModules =
                        new List<string>
                            ()
                            {
                                "StatisticsPanel",
                                "AssignmentPanel",
                                "CourseInfoPanel",
                                "AnnouncementPanel",
                                "LearningPanel",
                                "TotalScorePanel",
                                "MemberPanel"
                            },
                    CourseLinks = new List<string>() { "BbsLink", "QuizLink", "CloudDiskLink" },
                    UserShowingProperties =
                        new List<string>()
                            {
                                "Deparment",
                                "Grade",
                                "Major",
                                "Sex",
                                "Phone",
                                "Qq",
                                "Email",
                                "InterestedCourses"
                            },
                    UserSubmitProperties = new List<string>() {"Phone", "Qq", "Email"}
                },
                new ReignModel()
                {
                    AllowRegister = false,
                    ReignId="2",
                    ReignName="研究生教学",
                    CourseCenterModules = new List<string>(){"MyCoursesPanel","NoticePanel","MasterDepartmentCoursesPanel"},
                    CourseTabModules =
                        new List<string>
                            ()
                            {
                                "StatisticsPanel",
                                "AssignmentPanel",
                                "CourseInfoPanel",
                                "AnnouncementPanel",
                                "LearningPanel",
                                "TotalScorePanel",
                                "MemberPanel"
                            },
                    CourseLinks = new List<string>() { "BbsLink", "QuizLink", "CloudDiskLink" },
                    UserShowingProperties =
                        new List<string>()
                            {
                                "Deparment",
                                "Grade",
                                "Major",
                                "Sex",
                                "Phone",
                                "Qq",
                                "Wechat",
                                "Email",
                                "InterestedCourses"
                            },
                    UserSubmitProperties = new List<string>() {"Phone", "Qq", "Wechat", "Email"}
                },
                new ReignModel()
                {
                    AllowRegister = false,
                    ReignId="3",
                    ReignName="示例地区甲",
                    CourseCenterModules = new List<string>(){"MyCoursesPanel","NoticePanel"},
                    CourseTabModules =
                        new List<string>
                            ()
                            {
                                "AnnouncementPanel",
                                "LearningPanel",
                                "CourseInfoPanel",
                                "StatisticsPanel",
                                "AssignmentPanel",
                                "MemberPanel"
                            },
                    CourseLinks = new List<string>() { "BbsLink", "CloudDiskLink" },
                    UserShowingProperties =
                        new List<string>()
                            {
                                "Deparment",
                                "Grade",
                                "Major",
                                "Sex",
                                "Phone",
                                "Qq",
                                "Wechat",
                                "Email",
                                "InterestedCourses"
                            },
                    UserSubmitProperties = new List<string>() {  "Email"}
                },
                new ReignModel()
                {
                    AllowRegister = false,
                    ReignId="4",
                    ReignName="示例院校乙",
                    CourseCenterModules = new List<string>(){"MyCoursesPanel","NoticePanel"},
                    CourseTabModules =
                        new List<string>
                            ()
                            {
                                "StatisticsPanel",
                                "AssignmentPanel",
                                "CourseInfoPanel",
                                "AnnouncementPanel",
                                "LearningPanel",
                                "TotalScorePanel",
                                "MemberPanel"
                            },
                    CourseLinks = new List<string>() { "BbsLink", "CloudDiskLink" },
                    UserShowingProperties =
                        new List<string>()
                            {                             
                                "Email"
                            },
                    UserSubmitProperties = new List<string>() {  "Email"}
                },
                new ReignModel()
                {
                    AllowRegister = true,
                    ReignId="5",
                    ReignName="示例机构丙",
                    CourseCenterModules = new List<string>(){"MyCoursesPanel","NoticePanel","MasterDepartmentCoursesPanel"},
                    CourseTabModules =
                        new List<string>
                            ()
                            {
                                "StatisticsPanel",
                                "AssignmentPanel",
                                "CourseInfoPanel",
                                "AnnouncementPanel",
                                "LearningPanel",
                                "TotalScorePanel",
                                "MemberPanel"
                            },
                    CourseLinks = new List<string>() { "BbsLink", "QuizLink", "CloudDiskLink" },
                    UserShowingProperties =
                        new List<string>()
                            {                               
                                "Sex",
                                "Email",
                                "Occupation",
                                "Institution", 
                                "Position",
                                "InterestedCourses"
                            },
                    UserSubmitProperties = new List<string>() {"Sex","Occupation" ,"Institution", "Position", "InterestedCourses"}
                },
       
                new ReignModel()
                {
                    AllowRegister = false,
                    ReignId="6",
                    ReignName="计算机能力培训",
                    CourseCenterModules = new List<string>(){"MyCoursesPanel","NoticePanel","DepartmentCoursesPanel"},
                    CourseTabModules =
                        new List<string>
                            ()
                            {
                                "StatisticsPanel",
                                "AssignmentPanel",
                                "CourseInfoPanel",
                                "AnnouncementPanel",
                                "LearningPanel",
                                "TotalScorePanel",
                                "MemberPanel"
                            },
                    CourseLinks = new List<string>() { "BbsLink", "QuizLink", "CloudDiskLink" },
                    UserShowingProperties =
                        new List<string>()
                            {
                                "Deparment",
                                "Grade",
                                "Major",
                                "Sex",
                                "Phone",
                                "Qq",                             
                                "Email",
                                "InterestedCourses"
                            },
                    UserSubmitProperties = new List<string>() {"Phone", "Qq", "Email"}
                },
                new ReignModel()
                {
                    AllowRegister = false,
                    ReignId="7",
                    ReignName="优质课程共享",
                    CourseCenterModules = new List<string>(){"MyCoursesPanel","NoticePanel","DepartmentCoursesPanel"},
                    CourseTabModules =
                        new List<string>
                            ()
                            {
                                "StatisticsPanel",
                                "AssignmentPanel",
                                "CourseInfoPanel",
                                "AnnouncementPanel",
                                "LearningPanel",
                                "TotalScorePanel",
                                "MemberPanel"
                            },
                    CourseLinks = new List<string>() { "BbsLink", "QuizLink", "CloudDiskLink" },
                    UserShowingProperties =
                        new List<string>()
                            {
                                "Deparment",
                                "Grade",
                                "Major",
                                "Sex",
                                "Phone",
                                "Qq",
                                "Email",
                                "InterestedCourses"
                            },
                    UserSubmitProperties = new List<string>() {"Phone", "Qq", "Email"}
                }
              
            };
        }
    }
}
