using System.Collections.Generic;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;

namespace Client.Agent
{
    /// <summary>
    /// What an agent module sets for its mode: the window title, the login panel's subtitle, the
    /// login panel to use and the shell's links.
    /// </summary>
    public class ClientConfigurationContainer : IClientConfigurationContainer
    {
        public ClientConfigurationContainer(string subTitle)
        {
            Title = "云课堂";
            SubTitle = subTitle;
            LoginPanelName = "ReignLoginPanel";
            Links = new List<LinkViewModel>
            {
                new LinkViewModel { LinkName = "云课堂网站", LinkUrl = AppConfigurationManager.HostConfigurationSection.MoocWebApiHostIpPort }
            };
        }

        public string Title { get; private set; }
        public string SubTitle { get; private set; }
        public string LoginPanelName { get; private set; }
        public IEnumerable<LinkViewModel> Links { get; private set; }
    }
}
