namespace Client.Infrastructure.ViewModelInterface
{
    /// <summary>
    /// 课件窗口的视图模型
    /// </summary>
    public interface ICoursewarePresenterViewModel
    {
    }
}
