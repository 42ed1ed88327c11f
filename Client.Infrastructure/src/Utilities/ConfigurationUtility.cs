/*
 * Makes sure the executable's configuration file holds one section of a given section type per
 * mode; InitConfigurations walks the fixed mode list and InitOne adds any missing section with
 * default values, then saves the file.
 */
using System;
using System.Collections.Generic;
using System.Configuration;

namespace Client.Infrastructure.Utilities
{
    public class ConfigurationUtility
    {
        public static IEnumerable<string> Modes = new List<string> {"DESIGN", "QUATAZA", "CYSARIO"};

        public static void InitConfigurations(Type configurationSectionType)
        {
            foreach (var mode in Modes)
            {
                InitOne(configurationSectionType, mode);
            }
        }
        public static void InitOne(Type configurationSectionType, string modeName)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // For a type named ClientSection and mode DESIGN the key is ClientSection_DESIGN; a
            // section already present under that key is left as it is.
            if (config.Sections[configurationSectionType.Name + "_" + modeName] != null)
            {
                return;
            }

            // The type needs a public parameterless constructor and must be a
            // ConfigurationSection, or Add fails at run time.
            dynamic section = Activator.CreateInstance(configurationSectionType);
            config.Sections.Add(configurationSectionType.Name + "_" + modeName, section);

            
            section = config.GetSection(configurationSectionType.Name + "_" + modeName);
            // ForceSave writes the section out even though it holds only defaults and was never
            // changed.
            section.SectionInformation.ForceSave = true;
            config.Save(ConfigurationSaveMode.Full);
        }
    }
}
