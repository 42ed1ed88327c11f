using System.Configuration;
using Client.Infrastructure.Configurations;
using Xunit;

namespace Client.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void InitAppConfiguration_LoadsTheSectionsOfTheModeGivenOnTheCommandLine()
        {
            AppConfigurationManager.InitAppConfiguration("design");

            Assert.Equal(Harness.StandInServer.BaseAddress, AppConfigurationManager.HostConfigurationSection.MoocWebApiHostIpPort);
            Assert.Equal("Blue", AppConfigurationManager.ClientConfigurationSection.Accent);
            // A value the file leaves out reads as null.
            Assert.Null(AppConfigurationManager.HostConfigurationSection.QuizSessionUrl);
            // The sections of the other modes are added to the exe configuration with defaults.
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            Assert.NotNull(config.Sections["HostConfigurationSection_CYSARIO"]);
            Assert.NotNull(config.Sections["ClientConfigurationSection_QUATAZA"]);
        }
    }
}
