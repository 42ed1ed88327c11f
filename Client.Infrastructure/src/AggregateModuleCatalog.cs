using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.Prism.Modularity;

namespace Client.Infrastructure
{
    /// <summary>
    /// Module catalog made of several catalogs: modules added directly go to the first one, and
    /// catalogs added later (such as a DirectoryModuleCatalog) contribute their modules too.
    /// </summary>
    public class AggregateModuleCatalog : IModuleCatalog
    {
        private readonly List<IModuleCatalog> _catalogs = new List<IModuleCatalog> { new ModuleCatalog() };

        public void AddCatalog(IModuleCatalog catalog)
        {
            _catalogs.Add(catalog);
        }

        public IEnumerable<ModuleInfo> Modules
        {
            get { return _catalogs.SelectMany(catalog => catalog.Modules); }
        }

        public void AddModule(ModuleInfo moduleInfo)
        {
            _catalogs[0].AddModule(moduleInfo);
        }

        public void Initialize()
        {
            foreach (var catalog in _catalogs)
            {
                catalog.Initialize();
            }
        }
    }
}
