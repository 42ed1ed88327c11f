/*
 * Defines a configuration section holding a cached user name, a cached token and a boolean
 * SaveStatus, all marked required. The names CatchedUserName and CatchedToken are the attribute
 * names as they stand. Accessors go through the base indexer by name, and Properties returns the
 * collection the constructor builds.
 */
namespace Client.Infrastructure.Configurations
{
    using System.Configuration;

    public class UserConfigurationSection : ConfigurationSection
    {
        private static readonly ConfigurationProperty _CatchedUserName = new ConfigurationProperty("CatchedUserName", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _CatchedToken = new ConfigurationProperty("CatchedToken", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _SaveStatus = new ConfigurationProperty("SaveStatus", typeof(bool), false, ConfigurationPropertyOptions.IsRequired);
        private static ConfigurationPropertyCollection _properties;

        public UserConfigurationSection()
        {
            // Order in the collection differs from the declaration order, which does not matter
            // because every lookup is by name.
            _properties = new ConfigurationPropertyCollection
            {
                _SaveStatus, _CatchedUserName, _CatchedToken
            };
        }

        public string CatchedUserName { get { return (string)this["CatchedUserName"]; } set { this["CatchedUserName"] = value; } }
        public string CatchedToken { get { return (string)this["CatchedToken"]; } set { this["CatchedToken"] = value; } }
        /// <summary>
        /// Unboxes to bool; the declared default is false, so an absent value reads as false.
        /// </summary>
        public bool SaveStatus { get { return (bool)this["SaveStatus"]; } set { this["SaveStatus"] = value; } }
        protected override ConfigurationPropertyCollection Properties { get { return _properties; } }
    }
}
