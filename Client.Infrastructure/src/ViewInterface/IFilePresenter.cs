namespace Client.Infrastructure.ViewInterface
{
    /// <summary>
    /// 文件预览窗口（一个 Window）
    /// </summary>
    public interface IFilePresenter
    {
    }
}
