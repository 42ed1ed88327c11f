/*
 * Fills in progress values for the statistics views of the course selected in the course center
 * service, using the statistics web API. UpdateWholeCourseProgress fetches every member's course
 * total in one request, writes it into each student of each class, and then reorders each class by
 * that value. UpdateCurrentStudentLearningUnitProgress fetches one student's per-unit totals,
 * writes them into every learning unit of the learning panel's catalog, and then fetches and
 * stores that student's course total. Every request takes its course id and term code from the
 * course center's current course at the time of the call.
 */
using System;
using System.Linq;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Logging;
using Model.WebApi;
using PublishLogger;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Client.CourseTabs.Learning.Service
{
    /// <summary>
    /// 统计业务服务的实现
    /// </summary>
    public class StatisticsBusinessService : IStatisticsBusinessService
    {
        private readonly ILoggerFacade _loggerFacade;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IStatisticsWebApiService _statisticsWebApiService;

        /// <summary>
        /// 构造一个新的统计业务服务
        /// </summary>
        /// <param name="loggerFacade">日志服务</param>
        /// <param name="learningPanelBusinessService">学习单元业务服务</param>
        /// <param name="courseCenterBusinessService">课程中心业务服务</param>
        /// <param name="statisticsWebApiService">统计Web接口服务</param>
        public StatisticsBusinessService(ILoggerFacade loggerFacade, ILearningPanelBusinessService learningPanelBusinessService, ICourseCenterBusinessService courseCenterBusinessService, IStatisticsWebApiService statisticsWebApiService)
        {
            this._loggerFacade = loggerFacade;
            this._learningPanelBusinessService = learningPanelBusinessService;
            this._courseCenterBusinessService = courseCenterBusinessService;
            this._statisticsWebApiService = statisticsWebApiService;
        }


        /// <summary>
        /// 当前课程
        /// </summary>
        public CourseViewModel CurrentCourse
        {
            get
            {
                // Read through on each access rather than stored, so it follows the course
                // center's current selection.
                return _courseCenterBusinessService.CurrentCourse;
            }
        }

        /// <summary>
        /// 更新学生列表中的进度值
        /// </summary>
        /// <param name="classes">班级学生列表</param>
        /// <returns></returns>
        public async Task UpdateWholeCourseProgress(ObservableCollection<ProgressClassViewModel> classes)
        {
            try
            {
                // One request covers the whole course and term; if it fails, or there is no
                // current course, the outer catch ends the method with no student changed.
                var courseMemeberProgress = await _statisticsWebApiService.GetCourseMemeberProgress(this._courseCenterBusinessService.CurrentCourse.Model.Id, this._courseCenterBusinessService.CurrentCourse.Model.TermCode);

                //班级学生列表
                foreach (var clazz in classes)
                {
                    //更新班级学生进度信息
                    foreach (var student in clazz.Students)
                    {
                        try
                        {
                            // Matched by user id. If the answer holds several entries for one
                            // user, the first is used. A student with no entry keeps the progress
                            // value already set.
                            var stuCourseMemeberProgress = courseMemeberProgress.FirstOrDefault(stu => stu.UserId == student.Student.Model.Id);
                            if (stuCourseMemeberProgress == null)
                            {
                                continue;
                            }
                            // Once every student in a class is set, the class list is replaced by
                            // a new list ordered on the negated value, so the highest total comes
                            // first: totals 30, 120 and 0 become 120, 30, 0. Equal totals keep
                            // their earlier order because OrderBy is stable.
                            student.Progress = stuCourseMemeberProgress.CourseTotalSeconds;
                        }
                        catch (Exception exception)
                        {
                            // A fault for one student is logged here and the loop goes on with the
                            // next student. This includes a null answer from the request, which
                            // makes every lookup throw.
                            this._loggerFacade.Log(exception.ToString(), Category.Exception, Priority.Low);
                            LogCls.WriteLog(LogCls.LogPath, "<StatisticsBusinessService.UpdateWholeCourseProgress-01>__________" + exception.Message.ToString());
                        }
                    }

                    //按进度排序
                    clazz.Students = new System.Collections.Generic.List<ProgressStudentViewModel>(clazz.Students.OrderBy(od => -od.Progress));
                }
            }
            catch (Exception exception)
            {
                // Only logged; the caller gets no exception, and classes already handled keep
                // their new values and order.
                LogCls.WriteLog(LogCls.LogPath, "<StatisticsBusinessService.UpdateWholeCourseProgress-02>__________" + exception.Message.ToString());
            }
        }

        /// <summary>
        /// 更新当前学生的学习进度值
        /// </summary>
        /// <param name="student">当前要更新学习进度的学生项</param>
        public async Task UpdateCurrentStudentLearningUnitProgress(ProgressStudentViewModel student)
        {
            //获得当前学生的教学单元学习进度列表
            var courseLuMemeberProgress = await _statisticsWebApiService.GetCourseLearningUnitProgress(
                student.Student.Model.Id, 
                _courseCenterBusinessService.CurrentCourse.Model.Id,
                _courseCenterBusinessService.CurrentCourse.Model.TermCode);
            // A student without records may get a null answer: then no unit has an entry.
            courseLuMemeberProgress = courseLuMemeberProgress ?? Enumerable.Empty<LearningUnitProgressModel>();

            //更新当前学生的知识点及其下的学习单元的学习进度
            foreach (var topic in _learningPanelBusinessService.Catalog.CourseTopics)
            {
                foreach (var learningunit in topic.LearningUnitList)
                {
                    // SingleOrDefault throws if the answer lists one unit twice. This method has
                    // no catch, so that error, or any request failure, reaches the caller, and the
                    // units handled so far keep their new values.
                    var luMemeberProgress = courseLuMemeberProgress.SingleOrDefault(lu => lu.LearningUnitId == learningunit.Model.Id);
                    if (luMemeberProgress == null)
                    {
                        // A unit with no entry is reset to 0 rather than left alone, so values
                        // from a student shown earlier do not remain.
                        learningunit.CoursewareProgress = 0;
                    }
                    else
                    {
                        learningunit.CoursewareProgress = luMemeberProgress.UnitTotalSeconds;
                    }
                }
            }

            // Special topics get the same matching as course topics, after all course topics are
            // done.
            foreach (var topic in _learningPanelBusinessService.Catalog.SpecialTopics)
            {
                foreach (var learningunit in topic.LearningUnitList)
                {
                    var luMemeberProgress = courseLuMemeberProgress.SingleOrDefault(lu => lu.LearningUnitId == learningunit.Model.Id);
                    if (luMemeberProgress == null)
                    {
                        learningunit.CoursewareProgress = 0;
                    }
                    else
                    {
                        learningunit.CoursewareProgress = luMemeberProgress.UnitTotalSeconds;
                    }
                }
            }

            //获得当前学生的学习进度（课堂学习时间）
            var courseOneMemeberProgress = await _statisticsWebApiService.GetOneCourseMemeberProgress(student.Student.Model.Id, _courseCenterBusinessService.CurrentCourse.Model.Id, _courseCenterBusinessService.CurrentCourse.Model.TermCode);
            // The student's total comes from a separate per-student request. It runs only after
            // all units were updated, so a failure here still leaves the unit values set. A null
            // answer (no records) is a total of 0.
            student.Progress = courseOneMemeberProgress == null ? 0 : courseOneMemeberProgress.CourseTotalSeconds;
        }
    }
}
