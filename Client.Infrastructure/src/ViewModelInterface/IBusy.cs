/*
 * Read-only flag saying whether the implementer is currently loading.
 */
namespace Client.Infrastructure.ViewModelInterface
{
    /// <summary>
    /// 正在加载
    /// </summary>
    public interface IBusy
    {
        bool IsBusy { get; }
    }
}
