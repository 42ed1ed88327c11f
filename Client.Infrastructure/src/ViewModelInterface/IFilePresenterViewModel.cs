namespace Client.Infrastructure.ViewModelInterface
{
    /// <summary>
    /// 文件预览窗口的视图模型
    /// </summary>
    public interface IFilePresenterViewModel
    {
    }
}
