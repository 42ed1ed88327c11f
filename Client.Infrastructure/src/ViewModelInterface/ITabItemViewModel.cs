/*
 * Gives a tab nothing but its caption text, read-only.
 */
namespace Client.Infrastructure.ViewModelInterface
{
    /// <summary>
    /// 页签的标题
    /// </summary>
    public interface ITabItemViewModel
    {
        string Header { get; }
    }
}
