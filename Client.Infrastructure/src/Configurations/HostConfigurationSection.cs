/*
 * Describes the host endpoints for one client mode as a ConfigurationSection, which
 * AppConfigurationManager loads per mode. The six attribute definitions are static and shared by
 * all instances. The typed properties cast the base indexer's value by attribute name, and the
 * Properties override exposes the collection that tells the configuration system which attributes
 * the XML element may carry.
 */
namespace Client.Infrastructure.Configurations
{
    using System.Configuration;

    /// <summary>
    /// Holds the service endpoints for one client mode. All declared attributes are strings with
    /// null defaults; all but QuizSessionUrl are required.
    /// </summary>
    public class HostConfigurationSection : ConfigurationSection
    {
        private static readonly ConfigurationProperty _MoocWebApiHostIpPort = new ConfigurationProperty("MoocWebApiHostIpPort", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _MoocSignalRHostIpPort = new ConfigurationProperty("MoocSignalRHostIpPort", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _MoocFileHostIpPort = new ConfigurationProperty("MoocFileHostIpPort", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _P2PPlayerIp = new ConfigurationProperty("P2PPlayerIp", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        /// <summary>
        /// The only attribute marked None, so a config element may leave it out; the property then
        /// returns its null default.
        /// </summary>
        private static readonly ConfigurationProperty _QuizSessionUrl = new ConfigurationProperty("QuizSessionUrl", typeof(string), null, ConfigurationPropertyOptions.None);
        private static readonly ConfigurationProperty _UserBehaviorCollectorHostIpPort = new ConfigurationProperty("UserBehaviorCollectorHostIpPort", typeof(string), null, ConfigurationPropertyOptions.IsRequired);
        /// <summary>
        /// Static but reassigned by each constructor, so every instance returns the most recently
        /// built collection, whose contents are the same six static definitions each time.
        /// </summary>
        private static ConfigurationPropertyCollection _properties;

        public HostConfigurationSection()
        {
            _properties = new ConfigurationPropertyCollection
            {
                _MoocWebApiHostIpPort, _MoocSignalRHostIpPort, _MoocFileHostIpPort, _P2PPlayerIp, _QuizSessionUrl, _UserBehaviorCollectorHostIpPort
            };
        }

        /// <summary>
        /// The value is returned exactly as written in the config file, with no parsing or checking
        /// of its form.
        /// </summary>
        public string MoocWebApiHostIpPort { get { return (string)this["MoocWebApiHostIpPort"]; } set { this["MoocWebApiHostIpPort"] = value; } }
        public string MoocSignalRHostIpPort { get { return (string)this["MoocSignalRHostIpPort"]; } set { this["MoocSignalRHostIpPort"] = value; } }
        public string MoocFileHostIpPort { get { return (string)this["MoocFileHostIpPort"]; } set { this["MoocFileHostIpPort"] = value; } }
        public string P2PPlayerIp { get { return (string)this["P2PPlayerIp"]; } set { this["P2PPlayerIp"] = value; } }
        public string QuizSessionUrl { get { return (string)this["QuizSessionUrl"]; } set { this["QuizSessionUrl"] = value; } }
        public string UserBehaviorCollectorHostIpPort { get { return (string)this["UserBehaviorCollectorHostIpPort"]; } set { this["UserBehaviorCollectorHostIpPort"] = value; } }
        /// <summary>
        /// The configuration system validates the XML element against this collection, so adding a
        /// property means adding it both as a static definition and to the constructor's list.
        /// </summary>
        protected override ConfigurationPropertyCollection Properties { get { return _properties; } }
    }
}
