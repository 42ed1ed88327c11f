/*
 * Loads the per-mode client and host settings from the executable's configuration file into static
 * properties for the rest of the client to read. InitAppConfiguration first passes both section
 * types to ConfigurationUtility.InitConfigurations, then opens the exe configuration and picks the
 * two sections whose names end in the upper-cased mode. Any failure is printed, logged and
 * rethrown.
 */
namespace Client.Infrastructure.Configurations
{
    using PublishLogger;
    using System;
    using System.Configuration;
    using Client.Infrastructure.Utilities;

    public class AppConfigurationManager
    {
        private static System.Configuration.Configuration _config;
        public static ClientMode Mode;
        public static AppEnum App { get; set; }
        public static ClientConfigurationSection ClientConfigurationSection { get; set; }
        public static HostConfigurationSection HostConfigurationSection { get; set; }
        public static string ClientVersion { get; set; }

        public static void InitAppConfiguration(string modeParameter)
        {
            try
            {
                ConfigurationUtility.InitConfigurations(typeof(HostConfigurationSection));
                ConfigurationUtility.InitConfigurations(typeof(ClientConfigurationSection));
                _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                // With modeParameter "dev" the section read is "ClientConfigurationSection_DEV";
                // if no section has that name, the as-cast leaves the property null instead of
                // throwing.
                ClientConfigurationSection = _config.GetSection("ClientConfigurationSection_" + modeParameter.ToUpper()) as ClientConfigurationSection;
                HostConfigurationSection = _config.GetSection("HostConfigurationSection_" + modeParameter.ToUpper()) as HostConfigurationSection;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString(), Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
                LogCls.WriteLog(LogCls.LogPath, "AppConfigurationManager.InitAppConfiguration__________" + e.Message.ToString());
                // Rethrowing keeps the original stack trace, so callers still see the failure
                // after it is logged.
                throw;
            }
        }
    }
}
