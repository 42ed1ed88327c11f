/*
 * Readable and writable slot holding the context-menu item that menu commands currently act on.
 */
using Client.Infrastructure.ContextMenuOperationBase;

namespace Client.Infrastructure.ViewModelInterface
{
    /// <summary>
    /// 右键菜单当前作用的项
    /// </summary>
    public interface IContextMenuViewModel
    {
        ContextMenuItem CurrentItem { get; set; }
    }
}
