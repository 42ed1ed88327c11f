using System.Collections.Generic;

namespace Client.MoocContentPanel.ViewModel
{
    /// <summary>
    /// The students of the quiz's own sites (course "00000000001701", see QuizLink.CheckStu).
    /// No file says where the list is loaded from, so it stays empty and every student goes to
    /// the term's quiz host.
    /// </summary>
    public static class StudentInfo
    {
        public static List<string> studentsInfoStr = new List<string>();
        public static List<StuInfo> studentsInfoObj = new List<StuInfo>();

        public static void SetStudentInfo()
        {
        }
    }
}
