/*
 * Checks rules on view models built with null dependencies and without a server: the message and
 * the teacher's status filter for each submission state, when an assignment counts as overdue, and
 * how Java times convert to and from DateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.CourseTabs.Assignment.ViewModel;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Commands;
using Model;
using Model.WebApi;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The rules J22 and J23 rest on: submission states and the teacher's status filters, the
    /// deadline, and the Java times the server speaks.
    /// </summary>
    public class AssignmentRulesTests
    {
        [Theory]
        [InlineData(false, false, null, false, "未提交", "未提交")]
        [InlineData(true, false, null, false, "未评分", "未评分")]
        [InlineData(true, true, "92.5", false, "得分：92.5", "已评分")]
        [InlineData(true, false, null, true, "作业退回", "")]
        public void SubmissionState_GivesTheStudentsMessage_AndTheStatusFilterThatShowsHim(bool submited, bool graded, string points, bool rejected, string message, string filter)
        {
            // The view models are built with null dependencies; these rules read only the model
            // filled in here.
            var student = new StudentAssignmentViewModel(null, null);
            student.FillWithSubmitionModel(new StudentAssignmentSubmitionStatusModel { Submited = submited, IsGraded = graded, GradePoint = points, IsRejected = rejected });
            var cls = new ClassAssignmentItemViewModel(null);
            cls.Students.Add(student);
            var filters = new Dictionary<string, DelegateCommand>
            {
                { "未提交", cls.ShowUnsubmitedStudentCommand }, { "未评分", cls.ShowUngratedStudentCommand }, { "已评分", cls.ShowGratedStudentCommand }
            };

            // Where runs lazily, so each filter command executes only when string.Concat
            // enumerates shownBy at 677. The result is the names of the filters that show the
            // student: a graded student gives 已评分, and a rejected one gives an empty string
            // because no filter shows him.
            var shownBy = filters.Where(f => { f.Value.Execute(); return cls.OnShowingStudents.Contains(student); }).Select(f => f.Key);

            Assert.Equal(message, student.MsgToShow);
            Assert.Equal(filter, string.Concat(shownBy));
            // Whatever the state, the show-all filter must include the student.
            cls.ShowAllStudentCommand.Execute();
            Assert.Contains(student, cls.OnShowingStudents);
        }

        [Theory]
        [InlineData(0, false)]
        [InlineData(-1, true)]
        public void Assignment_StaysOpenUntilItsLastDayEnds(int lastDay, bool overdue)
        {
            var assignment = new AssignmentViewModel(null, null);
            // The end time is one minute past midnight of the last day. With 0 that moment is
            // usually already past today, yet the assignment must not be overdue, so the check
            // works by whole days; with -1 it is yesterday and overdue.
            assignment.FillWithModel(new AssignmentModel { EndTime = DateTime.Today.AddDays(lastDay).AddMinutes(1).ConvertToJavaLong() });

            Assert.Equal(overdue, assignment.IsOverDated);
        }

        [Theory]
        [InlineData(0L, 1970)]
        [InlineData(1388534400000L, 2014)]
        public void JavaTime_IsMillisecondsSince1970Utc_ShownAsLocalTime(long javaTime, int newYear)
        {
            // 1388534400000 ms after 1970-01-01 UTC is 2014-01-01 00:00 UTC, which the second case
            // pairs with newYear 2014.
            var utc = new DateTime(newYear, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var picked = new DateTime(newYear, 3, 1, 8, 30, 0);

            Assert.Equal(utc.ToLocalTime(), javaTime.ConvertFromJavaLong());
            Assert.Equal(javaTime, utc.ConvertToJavaLong());
            // Converting the same instant as a local-kind DateTime must give the same number, so
            // ConvertToJavaLong honours the DateTime's Kind.
            Assert.Equal(javaTime, utc.ToLocalTime().ConvertToJavaLong());
            // picked has an unspecified Kind. DateTime equality compares ticks only, so this
            // checks that the wall-clock time survives the round trip.
            Assert.Equal(picked, picked.ConvertToJavaLong().ConvertFromJavaLong());
        }
    }
}
