// Stands in for Prism 4: Microsoft.Practices.Prism.Modularity (IModuleManager and the module manager behind it).
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Logging;
using Unity;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModuleManager
    {
        /// <summary>Initializes every module of the catalog not initialized yet, in catalog order.</summary>
        void Run();
    }

    /// <summary>Creates each module through the Unity container and calls its Initialize, once a module type.</summary>
    internal sealed class ModuleManager : IModuleManager
    {
        private readonly IModuleCatalog _catalog;
        private readonly IUnityContainer _container;
        private readonly ILoggerFacade _logger;
        private readonly HashSet<string> _initialized = new HashSet<string>();

        public ModuleManager(IModuleCatalog catalog, IUnityContainer container, ILoggerFacade logger)
        {
            _catalog = catalog;
            _container = container;
            _logger = logger;
        }

        public void Run()
        {
            _catalog.Initialize();
            foreach (var info in _catalog.Modules.ToList())
            {
                if (_initialized.Contains(info.ModuleType))
                    continue;
                try
                {
                    var module = (IModule)_container.Resolve(ModuleTypeOf(info));
                    module.Initialize();
                }
                catch (Exception e)
                {
                    throw new InvalidOperationException("Module '" + info.ModuleName + "' failed to initialize: " + e.Message, e);
                }
                _initialized.Add(info.ModuleType);
                _logger.Log("Module '" + info.ModuleName + "' initialized.", Category.Debug, Priority.Low);
            }
        }

        private static Type ModuleTypeOf(ModuleInfo info)
        {
            var type = info.LoadedType ?? Type.GetType(info.ModuleType, false);
            if (type != null)
                return type;
            // An assembly loaded from a module folder is not found by Type.GetType; look among the loaded ones.
            var fullName = info.ModuleType.Split(',')[0].Trim();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null && type.AssemblyQualifiedName == info.ModuleType)
                    return type;
            }
            throw new InvalidOperationException("The module type '" + info.ModuleType + "' was not found.");
        }
    }
}
