namespace Model.Behavior
{
    /// <summary>
    /// 课堂页签
    /// </summary>
    public enum TabEnum
    {
        None,
        CourseInfoTab,
        Assignment,
        LearningTab,
        Member,
        MyStatistics
    }
}
