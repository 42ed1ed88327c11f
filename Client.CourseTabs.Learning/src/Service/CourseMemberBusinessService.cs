/*
 * Loads the current course's members and students through the web API, splits each student class
 * into sub-classes of at most 100, and shows the students page by page with per-class groupings.
 * GetCourseMembers drives the flow: it resets the static paging state, fills
 * CourseMemberContainer, rewrites student class codes through SeporateClass, wraps each student
 * into studentsTemp, raises MembersUpdated and then calls ResetStudents(0). ResetStudents copies
 * one page of studentsTemp into Students and raises StudentsUpdated, whose handler rebuilds
 * CourseClasses from that page. Online status and member lookups check Students, which holds only
 * the current page, before the container.
 */
using Model.WebApi;
using Client.CourseTabs.Member;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using PublishLogger;
using Client.CourseTabs.Learning.Service;

namespace Client.CourseTabs.Learning.Service
{
    public class CourseMemberBusinessService : ICourseMemberBusinessService
    {
        ICourseCenterBusinessService _courseCenterBusinessService;

        IOnlineServiceAgent _onlineServiceAgent;
        ILoginBusinessService _loginBusinessService;
        ICourseMemberWebApiService _courseMemberWebApiService;

        public CourseMemberContainer CourseMemberContainer { get; set; }

        public event EventHandler MembersUpdated;

        public ObservableCollection<MemberViewModel> Students { get; set; }

        //提供给上一个按钮、下一个按钮使用
        public ObservableCollection<MemberViewModel> studentsTemp { get; set; }

        public ObservableCollection<CourseClassViewModel> CourseClasses { get; set; }

        public CourseMemberBusinessService(ICourseCenterBusinessService courseCenterBusinessService,
            IOnlineServiceAgent onlineServiceAgent, ILoginBusinessService loginBusinessService, 
            ICourseMemberWebApiService courseMemberWebApiService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;

            _onlineServiceAgent = onlineServiceAgent;
            _loginBusinessService = loginBusinessService;

            _courseMemberWebApiService = courseMemberWebApiService;
            CourseMemberContainer = ServiceLocator.Current.GetInstance<CourseMemberContainer>();
            CourseClasses = new ObservableCollection<CourseClassViewModel>();
            Students = new ObservableCollection<MemberViewModel>();

            // The handler is attached once per instance, so every StudentsUpdated raised by
            // ResetStudents regroups CourseClasses from the page just loaded.
            StudentsUpdated += CourseMemberBusinessService_StudentsUpdated;

        }

        /// <summary>
        /// Groups the current page of Students by ClassCode and only appends, so callers must clear
        /// CourseClasses first, as ResetStudents does. A model that is not a StudentModel makes the
        /// cast throw, and the exception surfaces at the raise in ResetStudents, where it is
        /// logged.
        /// </summary>
        private void CourseMemberBusinessService_StudentsUpdated(object sender, EventArgs e)
        {
            var studentGroupedByClass = from stu in Students
                                        group stu by ((StudentModel)stu.Model).ClassCode;

            foreach (var @class in studentGroupedByClass)
            {
                CourseClasses.Add(new CourseClassViewModel
                {
                    ClassCode = @class.Key,
                    Students = new ObservableCollection<MemberViewModel>(@class)
                });
            }
        }

        public async Task GetCourseMembers()
        {
            try
            {
                // Paging starts afresh for each course.
                InitPages();
                studentsTemp = new ObservableCollection<MemberViewModel>();

                CourseMemberContainer.Clear();
                CourseClasses.Clear();
                Students.Clear();

                var members = await _courseMemberWebApiService.GetCourseMmebers(_courseCenterBusinessService.CurrentCourse.Model.Id);
                CourseMemberContainer.FillWithModel(members);

                var students = await _courseMemberWebApiService.GetCourseStudents(_courseCenterBusinessService.CurrentCourse.Model.Id);
                // SeporateClass rewrites ClassCode on these models in place, so it runs before
                // they are wrapped and each wrapper sees the split code, such as "C-2".
                SeporateClass(students);
                foreach (var stu in students)
                {
                    MemberViewModel student = ServiceLocator.Current.GetInstance<MemberViewModel>();
                    student.FillWithModel(stu);

                    // A failure on one student is logged and the loop moves on to the rest.
                    try
                    {
                        studentsTemp.Add(student);
                    }
                    catch (Exception ex)
                    {
                        LogCls.WriteLog(LogCls.LogPath, "<CourseMemberBusinessService.GetCourseMembers-01>__________" + ex.Message.ToString());
                    }
                }

                if (MembersUpdated != null)
                {
                    MembersUpdated(this, new EventArgs());
                }
               
                // Page 0 fills Students and, through StudentsUpdated, CourseClasses.
                ResetStudents(0);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                LogCls.WriteLog(LogCls.LogPath, "<CourseMemberBusinessService.GetCourseMembers-02>__________" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Being async void, callers cannot await it, and any exception is caught here without
        /// being logged.
        /// </summary>
        public async void UpdateMemberOnlineStatus()
        {
            try
            {
                var userids = await _onlineServiceAgent.GetCouresOnlineUsers(_courseCenterBusinessService.CurrentCourse.Model.Id);

                UpdateOnlineState(CourseMemberContainer.Members, userids);
                // Students holds only the current page, so students on other pages keep their
                // previous IsOnline value.
                UpdateOnlineState(Students, userids);
            }
            catch (Exception ex)
            {
            }

        }

        public MemberViewModel GetMemberById(string userid)
        {
            try
            {
                // SingleOrDefault throws when two members share an id; the catch logs that and
                // returns null.
                MemberViewModel member = Students.SingleOrDefault(stu => stu.Model.Id == userid);
                if (member == null)
                {
                    member = CourseMemberContainer.Members.SingleOrDefault(stu => stu.Model.Id == userid);
                }

                return member;
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "<CourseMemberBusinessService.GetMemberById>__________" + ex.Message.ToString());
                return null;
            }
        }       

        public MemberViewModel GetMe()
        {
            return CourseMemberContainer.MySelf;
        }

        /// <summary>
        /// Members in ids are online, all others offline.
        /// </summary>
        private void UpdateOnlineState(IEnumerable<MemberViewModel> members, IEnumerable<string> ids)
        {
            foreach (var member in members)
            {
                // ids is enumerated once per member, so a member is online only when its Model.Id
                // appears in the list.
                member.IsOnline = ids.Any(id => id == member.Model.Id);
            }
        }

        public event EventHandler StudentsUpdated;

        public static CourseMemberBusinessService courseMemberBusinessServiceInstance = null;

        /// <summary>
        /// Static, so paging state is shared by every instance, and ResetStudents can overwrite
        /// size until InitPages (on each course's member load) sets it back to 100.
        /// </summary>
        public static int size = 100;

        public static int totalNum = 0;

        public static int pageNum = 0;

        public static int currentPage = 0;

        public static int CourseClassesCountNum = 0;

        /// <summary>
        /// Replaces Students and studentsTemp with new collections rather than clearing them, and
        /// puts size back to 100 after ResetStudents may have widened it.
        /// </summary>
        public void InitPages()
        {
            size = 100;

            totalNum = 0;

            pageNum = 0;

            currentPage = 0;

            CourseClassesCountNum = 0;

            Students = new ObservableCollection<MemberViewModel>();

            studentsTemp = new ObservableCollection<MemberViewModel>();
        }


        //以某种方式去分页
        public void ResetStudents(int thePage){
            try
            {
                CourseClasses.Clear();
                Students.Clear();
                Students = new ObservableCollection<MemberViewModel>();

                // totalNum bounds the copy loop below.
                totalNum = studentsTemp.Count;

                currentPage = thePage;

                // With more than one class group, paging is switched off: size becomes the total
                // and page 0 holds everyone, e.g. 250 students split into C-1, C-2 and C-3 all
                // land on one page.
                if (GetClassesNum() > 1)
                {
                    size = totalNum;
                    currentPage = 0;
                }

                // The last zero-based page index, e.g. 250 students with size 100 give 2 and 200
                // give 1.
                pageNum = (studentsTemp.Count - 1) / size;
                

                // Copies the slice starting at size * currentPage and stops once the index reaches
                // totalNum. With 250 students and size 100, page 2 copies indexes 200 to 249 and
                // stops at 250. A page past the end, such as 3, starts at 300, never equals 250,
                // and the indexer throws, which the catch below logs.
                for (int i = 0; i < size; i++)
                {
                    if (size * currentPage + i == totalNum)
                    {
                        break;
                    }
                    else
                    {
                        var student = ServiceLocator.Current.GetInstance<MemberViewModel>();
                        student.FillWithModel(studentsTemp[size * currentPage + i].Model);
                        Students.Add(studentsTemp[size * currentPage + i]);
                    }
                }

                //自己记得永远在顶部
                var me = studentsTemp.SingleOrDefault(member => member.Model.Id == _loginBusinessService.CurrentUser.Model.UserName);
                // The current user is matched by comparing Model.Id with CurrentUser's UserName,
                // and is added to CourseMemberContainer.Me only if not already there, so repeated
                // page changes add no duplicates.
                if (me != null && !CourseMemberContainer.Me.Any(m => m.Model.Id == me.Model.Id))
                {
                    CourseMemberContainer.Me.Add(me);
                }

                // Raising this rebuilds CourseClasses through the handler attached in the
                // constructor.
                if (StudentsUpdated != null)
                {
                    StudentsUpdated(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogCls.WriteLog(LogCls.LogPath, "<CourseMemberBusinessService.ResetStudents>__________" + ex.Message.ToString());
            }
           
        }



        //以某种方式计算总共班级数
        public int GetClassesNum()
        {
            // Counts the distinct ClassCode values in studentsTemp, which after SeporateClass are
            // the split codes.
            try
            {
                var studentGroupedByClass = from stu in studentsTemp
                                            group stu by ((StudentModel)stu.Model).ClassCode;

                // One group and no students both give 0, and CourseClassesCountNum changes only
                // when there are two or more groups.
                if (studentGroupedByClass != null && studentGroupedByClass.Count() > 1)
                {
                    CourseClassesCountNum = studentGroupedByClass.Count();

                    return studentGroupedByClass.Count();
                }

            }
            catch
            {
            }

            return 0;

        }


        //分班，每班人数控制在100以内
        public void SeporateClass(IEnumerable<StudentModel> students)
        {
            //先统计总班级数（原本的）
            //计算每班有多少人


            Dictionary<string, int> dictClassToStuSum = new Dictionary<string, int>();
            // Counts students per original ClassCode. The inner loop breaks right after it updates
            // a value, so the dictionary is not read again after being changed during that
            // enumeration.
            foreach (StudentModel stu in students)
            {
                bool methodFindit = false;
                foreach (var kv in dictClassToStuSum)
                {
                    if (stu.ClassCode == kv.Key)
                    {
                        methodFindit = true;
                        dictClassToStuSum[stu.ClassCode] = dictClassToStuSum[kv.Key] + 1;
                        break;
                    }
                }
                if (!methodFindit)
                {
                    dictClassToStuSum.Add(stu.ClassCode, 1);
                }
            }

            //基于原有班级（如2必修1B）多少人，重新设置班级的分班策略（使得不产生多于100的情况）

            Dictionary<string, int> dictNewClassToStuSum = new Dictionary<string, int>();

            foreach (var kv in dictClassToStuSum)
            {
                int newClassesCount = 1;
                // A class over 100 is cut into blocks of 100 plus a remainder: 250 gives C-1 and
                // C-2 with 100 each and C-3 with 50, while 200 gives a C-3 with 0 that no student
                // fills. A class of 100 or fewer becomes C-1 with its own count.
                if (kv.Value > 100)
                {
                    newClassesCount = kv.Value/100 + 1;
                    int yushu = kv.Value %100;
                    for (int i = 1; i <= newClassesCount; i++)
                    {
                        if (i == newClassesCount)
                        {
                            dictNewClassToStuSum.Add(kv.Key + "-" + i.ToString(), yushu);
                        }
                        else
                        {
                            dictNewClassToStuSum.Add(kv.Key + "-" + i.ToString(), 100);
                        }
                    }
                }
                else
                {
                    dictNewClassToStuSum.Add(kv.Key + "-" + newClassesCount.ToString(), kv.Value);
                }
                
            }

            try
            {
                // Each student takes the first sub-class, in the dictionary's enumeration order,
                // whose base code matches and which still has room. Once renamed, the student's
                // ClassCode no longer equals any base code.
                foreach (var stu in students)
                {
                    foreach (var kv in dictNewClassToStuSum)
                    {
                        // The key without its last "-number" is compared with the student's
                        // original ClassCode.
                        var originalClassCode = kv.Key.Substring(0, kv.Key.LastIndexOf('-'));
                        // LastIndexOf strips only the added suffix, so an original code that
                        // itself contains '-' still matches.
                        if (stu.ClassCode == originalClassCode)
                        {
                            //如果当前班级还有名额
                            if (kv.Value != 0)
                            {
                                // Decrements the remaining capacity; the break that follows leaves
                                // the enumeration right after this change.
                                dictNewClassToStuSum[kv.Key] = dictNewClassToStuSum[kv.Key] - 1;
                                //修改原始班级
                                stu.ClassCode = kv.Key;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
    }
}
