/*
 * Five submission states of a student's assignment; None, the first member, is the default value.
 */
namespace Client.CourseTabs.Assignment.ViewModel
{
    /// <summary>
    /// 学生作业的提交状态
    /// </summary>
    public enum SubmitionStatusEnum
    {
        None,
        UnSubmit,
        NotGraded,
        Graded,
        Rejected
    }
}
