// Stands in for Prism 4: Microsoft.Practices.Prism.Regions (RegionManager: attached region names, regions, view registry).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions.Behaviors;
using Unity;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>
    /// Holds the regions and the views registered with them. A host element named with SetRegionName becomes a
    /// region of the default region manager: the one the bootstrapper creates, or the last one attached to an
    /// element with SetRegionManager. A host named before there is one waits until there is.
    /// </summary>
    public class RegionManager : IRegionManager
    {
        private static RegionManager _default;
        private static readonly List<KeyValuePair<DependencyObject, string>> PendingHosts = new List<KeyValuePair<DependencyObject, string>>();

        private readonly RegionCollection _regions = new RegionCollection();
        private readonly Dictionary<string, List<Func<object>>> _registeredViews = new Dictionary<string, List<Func<object>>>();

        public IRegionCollection Regions
        {
            get { return _regions; }
        }

        /// <summary>Makes the element (a ContentControl, Selector or ItemsControl) the host of the named region.</summary>
        public static void SetRegionName(DependencyObject regionTarget, string regionName)
        {
            if (regionTarget == null)
                throw new ArgumentNullException("regionTarget");
            if (_default != null)
                _default.AttachHost(regionName, regionTarget);
            else
                PendingHosts.Add(new KeyValuePair<DependencyObject, string>(regionTarget, regionName));
        }

        /// <summary>Attaches the region manager to the element; it becomes the default one and takes the waiting hosts.</summary>
        public static void SetRegionManager(DependencyObject target, IRegionManager value)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            var manager = value as RegionManager;
            if (manager != null)
                UseAsDefault(manager);
        }

        internal static void UseAsDefault(RegionManager manager)
        {
            _default = manager;
            var pending = PendingHosts.ToArray();
            PendingHosts.Clear();
            foreach (var host in pending)
                manager.AttachHost(host.Value, host.Key);
        }

        public void RegisterViewWithRegion(string regionName, Type viewType)
        {
            if (viewType == null)
                throw new ArgumentNullException("viewType");
            RegisterViewWithRegion(regionName, () => ServiceLocator.Current.GetInstance(viewType));
        }

        public void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            if (getContentDelegate == null)
                throw new ArgumentNullException("getContentDelegate");
            List<Func<object>> factories;
            if (!_registeredViews.TryGetValue(regionName, out factories))
                _registeredViews.Add(regionName, factories = new List<Func<object>>());
            factories.Add(getContentDelegate);
            Region region;
            if (_regions.TryGet(regionName, out region))
                region.Add(getContentDelegate());
        }

        public void RequestNavigate(string regionName, string source)
        {
            Region region;
            if (_regions.TryGet(regionName, out region))
                region.RequestNavigate(source);
            else
                Trace.WriteLine("RegionManager: no region '" + regionName + "' to navigate to '" + source + "'.");
        }

        /// <summary>
        /// Creates the region on the host and fills it with the registered views. When another element already
        /// hosts a region of that name, this one takes it over once it is loaded (shown), so that a second instance
        /// of a view that is never shown does not take the region away from the one on screen.
        /// </summary>
        private void AttachHost(string regionName, DependencyObject host)
        {
            if (string.IsNullOrEmpty(regionName))
                throw new ArgumentException("A region needs a name.", "regionName");
            Region old;
            if (!_regions.TryGet(regionName, out old))
                CreateRegion(regionName, host);
            else if (old.HostElement != host)
                RegionHostAdapters.WhenLoaded(host, () => ReplaceHost(regionName, host));
        }

        /// <summary>The old host gives up the region's views; the new region gets the registered views afresh.</summary>
        private void ReplaceHost(string regionName, DependencyObject host)
        {
            Region old;
            if (_regions.TryGet(regionName, out old))
            {
                if (old.HostElement == host)
                    return;
                old.Detach();
            }
            CreateRegion(regionName, host);
        }

        private void CreateRegion(string regionName, DependencyObject host)
        {
            var region = new Region(this, host);
            region.UseHost(RegionHostAdapters.Create(host, region));
            _regions.Set(regionName, region);
            List<Func<object>> factories;
            if (_registeredViews.TryGetValue(regionName, out factories))
                foreach (var factory in factories.ToArray())
                    region.Add(factory());
        }

        /// <summary>
        /// Creates a navigation target from the container: a registration of that name (preferring one of type
        /// object), else an unnamed registration whose type is called so (full name or name). Without a Unity
        /// container behind the ServiceLocator, the ServiceLocator's object of that name.
        /// </summary>
        internal object CreateNavigationTarget(string name)
        {
            var locator = ServiceLocator.Current;
            IUnityContainer container = null;
            try
            {
                container = locator.GetInstance<IUnityContainer>();
            }
            catch (ActivationException)
            {
            }
            object view = null;
            if (container != null)
            {
                var registrations = container.Registrations.ToList();
                var registration = registrations.FirstOrDefault(r => r.Name == name && r.RegisteredType == typeof(object))
                    ?? registrations.FirstOrDefault(r => r.Name == name)
                    ?? registrations.FirstOrDefault(r => string.IsNullOrEmpty(r.Name) && r.MappedToType != null
                        && (r.MappedToType.FullName == name || r.MappedToType.Name == name));
                if (registration != null)
                    view = container.Resolve(registration.RegisteredType, registration.Name);
            }
            else
            {
                view = locator.GetInstance<object>(name);
            }
            if (view == null || view.GetType() == typeof(object))
                throw new InvalidOperationException("No view is registered under the name '" + name + "'.");
            return view;
        }

        private sealed class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, Region> _regions = new Dictionary<string, Region>();

            public IRegion this[string regionName]
            {
                get
                {
                    Region region;
                    if (!TryGet(regionName, out region))
                        throw new KeyNotFoundException("The region manager does not contain the region '" + regionName + "'.");
                    return region;
                }
            }

            public bool ContainsRegionWithName(string regionName)
            {
                return regionName != null && _regions.ContainsKey(regionName);
            }

            internal bool TryGet(string regionName, out Region region)
            {
                region = null;
                return regionName != null && _regions.TryGetValue(regionName, out region);
            }

            internal void Set(string regionName, Region region)
            {
                _regions[regionName] = region;
            }
        }
    }
}
