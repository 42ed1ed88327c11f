using System.Collections.Generic;
using Client.Infrastructure.ViewModel;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 一种模式下客户端的标题、登录面板和外部链接
    /// </summary>
    public interface IClientConfigurationContainer
    {
        string Title { get; }
        string SubTitle { get; }

        /// <summary>
        /// 登录面板（ILoginPanel）在容器中注册的名字
        /// </summary>
        string LoginPanelName { get; }

        IEnumerable<LinkViewModel> Links { get; }
    }
}
