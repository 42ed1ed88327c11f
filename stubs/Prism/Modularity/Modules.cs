// Stands in for Prism 4: Microsoft.Practices.Prism.Modularity (IModule, ModuleInfo, IModuleCatalog, ModuleCatalog).
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>A module: created through the container, then Initialize registers its types and views.</summary>
    public interface IModule
    {
        void Initialize();
    }

    /// <summary>A module's name and the assembly-qualified name of its IModule type.</summary>
    public class ModuleInfo
    {
        public ModuleInfo(string name, string type)
        {
            if (string.IsNullOrEmpty(type))
                throw new ArgumentException("The module type is required.", "type");
            ModuleName = name;
            ModuleType = type;
        }

        public string ModuleName { get; private set; }

        public string ModuleType { get; private set; }

        /// <summary>Set when the type is already at hand (a module found in a module folder).</summary>
        internal Type LoadedType { get; set; }
    }

    /// <summary>The modules to load, in order.</summary>
    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }

        void AddModule(ModuleInfo moduleInfo);

        /// <summary>Called by the module manager before it reads Modules; a catalog that finds its modules does it here.</summary>
        void Initialize();
    }

    /// <summary>Holds the modules added to it, in the order they were added.</summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> _modules = new List<ModuleInfo>();

        public virtual IEnumerable<ModuleInfo> Modules
        {
            get { return _modules.ToArray(); }
        }

        public virtual void AddModule(ModuleInfo moduleInfo)
        {
            if (moduleInfo == null)
                throw new ArgumentNullException("moduleInfo");
            _modules.Add(moduleInfo);
        }

        public virtual void Initialize()
        {
        }
    }
}
