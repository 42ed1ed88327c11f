namespace Client.Infrastructure.ViewInterface
{
    /// <summary>
    /// 课件窗口（一个 Window）
    /// </summary>
    public interface ICoursewarePresenter
    {
    }
}
