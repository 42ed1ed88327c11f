using System;
using System.Collections;
using System.Reflection;
using System.ServiceModel;
using Client.Infrastructure.MoocFileServiceReference;

namespace Client.Tests.Harness
{
    /// <summary>
    /// Mono's WCF finds the contract a client endpoint names by scanning every loaded assembly's
    /// types, which fails on Client.Infrastructure's WPF types where WPF is absent; the contract
    /// is handed to its lookup cache instead. Nothing happens on .NET Framework.
    /// </summary>
    public static class MonoWcf
    {
        private static bool _done;

        public static void RegisterFileServiceContract()
        {
            var serviceModel = typeof(ClientBase<>).Assembly;
            var configUtil = serviceModel.GetType("System.ServiceModel.Configuration.ConfigUtil");
            if (_done || configUtil == null)
            {
                return;
            }
            var cache = (IList)configUtil.GetField("cached_named_config_types", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var namedType = serviceModel.GetType("System.ServiceModel.Configuration.NamedConfigType");
            var entry = Activator.CreateInstance(namedType, true);
            namedType.GetProperty("Name").SetValue(entry, "MoocFileServiceReference.IMoocFileService");
            namedType.GetProperty("Type").SetValue(entry, typeof(IMoocFileService));
            namedType.GetProperty("Category").SetValue(entry, Enum.ToObject(serviceModel.GetType("System.ServiceModel.Configuration.NamedConfigCategory"), 1));
            cache.Add(entry);
            _done = true;
        }
    }
}
