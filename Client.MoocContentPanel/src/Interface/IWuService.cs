namespace Client.MoocContentPanel.Interface
{
    /// <summary>
    /// Navigation contract for a course: FAQ, quizzes, forum, and opening the course's cloud
    /// storage; none return a result.
    /// </summary>
    public interface IWuService
    {
        /// <summary>
        /// 转跳到常见问题
        /// </summary>
        void GoToFaq();

        /// <summary>
        /// 转跳到练习与测试
        /// </summary>
        void GotoQuiz();

        /// <summary>
        /// 转跳到论坛
        /// </summary>
        void GoToBbs();
        
         /// <summary>
        /// 课程云盘
        /// </summary>
        void ShowCloudDisk();
    }
}
