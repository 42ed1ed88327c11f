// Stands in for Prism 4: Microsoft.Practices.Prism.Modularity (DirectoryModuleCatalog).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// Finds the modules in the DLLs of a folder: every public, non-abstract class implementing IModule, named by
    /// its type name. The folder is read once, on Initialize or on the first read of Modules.
    /// </summary>
    public class DirectoryModuleCatalog : ModuleCatalog
    {
        private bool _loaded;

        /// <summary>
        /// The folder. Backslashes are taken as separators on every system. A relative path that does not exist
        /// below the current directory is taken from the executable's folder. A missing folder is an error.
        /// </summary>
        public string ModulePath { get; set; }

        public override IEnumerable<ModuleInfo> Modules
        {
            get
            {
                Initialize();
                return base.Modules;
            }
        }

        public override void Initialize()
        {
            if (_loaded)
                return;
            _loaded = true;
            foreach (var file in Directory.GetFiles(ResolveFolder(), "*.dll").OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
            {
                Assembly assembly;
                try
                {
                    assembly = Assembly.LoadFrom(file);
                }
                catch (BadImageFormatException)
                {
                    continue; // a native DLL or not an assembly at all
                }
                foreach (var type in ExportedTypes(assembly))
                {
                    if (IsModule(type))
                        AddModule(new ModuleInfo(type.Name, type.AssemblyQualifiedName) { LoadedType = type });
                }
            }
        }

        private string ResolveFolder()
        {
            if (string.IsNullOrEmpty(ModulePath))
                throw new InvalidOperationException("DirectoryModuleCatalog.ModulePath is not set.");
            var path = ModulePath.Replace('\\', Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(path) && !Directory.Exists(path))
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
            if (!Directory.Exists(path))
                throw new InvalidOperationException("The module folder '" + ModulePath + "' does not exist (looked for '" + Path.GetFullPath(path) + "').");
            return path;
        }

        private static bool IsModule(Type type)
        {
            try
            {
                return type.IsClass && !type.IsAbstract && typeof(IModule).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false; // a type naming what cannot load here is no module of this folder
            }
        }

        private static IEnumerable<Type> ExportedTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes().Where(t => t.IsPublic);
            }
            catch (ReflectionTypeLoadException e)
            {
                // Some types need assemblies that are not there; the others can still be modules.
                return e.Types.Where(t => t != null && t.IsPublic);
            }
        }
    }
}
