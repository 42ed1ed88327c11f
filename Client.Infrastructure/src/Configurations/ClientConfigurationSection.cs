/*
 * Declares a configuration section with three required attributes: ClientMode, Theme and Accent,
 * defaulting to DESIGN, "Dark" and "Blue". Each public property reads and writes through the base
 * indexer by attribute name, and Properties hands the configuration system the collection built in
 * the constructor.
 */
namespace Client.Infrastructure.Configurations
{
    using System.Configuration;

    public class ClientConfigurationSection : ConfigurationSection
    {
        private static readonly ConfigurationProperty _ClientMode = new ConfigurationProperty("ClientMode", typeof(ClientMode), ClientMode.DESIGN, ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _Theme = new ConfigurationProperty("Theme", typeof(string), "Dark", ConfigurationPropertyOptions.IsRequired);
        private static readonly ConfigurationProperty _Accent = new ConfigurationProperty("Accent", typeof(string), "Blue", ConfigurationPropertyOptions.IsRequired);
        private static ConfigurationPropertyCollection _properties;

        public ClientConfigurationSection()
        {
            // The collection is static yet rebuilt by every constructor, so all instances share
            // the last one built; it always holds the same three static property objects.
            _properties = new ConfigurationPropertyCollection
            {
                _ClientMode, _Theme, _Accent
            };
        }

        public ClientMode ClientMode { get { return (ClientMode)this["ClientMode"]; } set { this["ClientMode"] = value; } }
        public string Theme { get { return (string)this["Theme"]; } set { this["Theme"] = value; } }
        public string Accent { get { return (string)this["Accent"]; } set { this["Accent"] = value; } }

        protected override ConfigurationPropertyCollection Properties { get { return _properties; } }
    }
}
