/*
 * Reads the two web API host addresses from the app's host configuration section once, at
 * construction. It then exposes them read-only, so later configuration changes are not picked up.
 */
#region

using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;

#endregion

namespace Client.Service
{
    public class HostConfigurationService : IHostConfigurationService
    {
        public string MoocWebApiBase { get; private set; }

        public string UserBehaviorCollectorWebApiBase { get; private set; }

        public HostConfigurationService()
        {
            MoocWebApiBase = AppConfigurationManager.HostConfigurationSection.MoocWebApiHostIpPort;
            UserBehaviorCollectorWebApiBase =
                AppConfigurationManager.HostConfigurationSection.UserBehaviorCollectorHostIpPort;
        }
    }
}
