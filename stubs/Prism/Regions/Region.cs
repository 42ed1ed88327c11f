// Stands in for Prism 4: Microsoft.Practices.Prism.Regions (a region: its views, the active view, navigation).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>The WPF element behind a region; the region tells it what to show.</summary>
    internal interface IRegionHost
    {
        /// <summary>True when the host shows one view at a time (ContentControl, Selector).</summary>
        bool SingleActive { get; }

        /// <summary>Puts the view into the host, before the view <paramref name="before"/> (or last when null).</summary>
        void Insert(object view, object before);

        void Remove(object view);

        /// <summary>Shows (ContentControl) or selects (Selector) the view.</summary>
        void Activate(object view);

        /// <summary>Takes the region's views out of the host and stops listening to it.</summary>
        void Detach(IEnumerable<object> views);
    }

    /// <summary>
    /// The views of a region in ViewSortHint order, and which of them are active. Knows no WPF type: the host does
    /// the showing.
    /// </summary>
    internal sealed class Region : IRegion
    {
        private readonly RegionManager _manager;
        private readonly List<object> _views = new List<object>();
        private readonly List<object> _activeViews = new List<object>();
        private IRegionHost _host;

        internal Region(RegionManager manager, DependencyObject hostElement)
        {
            _manager = manager;
            HostElement = hostElement;
        }

        internal DependencyObject HostElement { get; private set; }

        public IViewsCollection Views
        {
            get { return new ViewsCollection(_views); }
        }

        internal void UseHost(IRegionHost host)
        {
            _host = host;
        }

        public void Add(object view)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            if (Holds(_views, view))
                throw new InvalidOperationException("The view is already in the region.");
            var index = _views.FindIndex(v => CompareBySortHint(v, view) > 0);
            if (index < 0)
                index = _views.Count;
            _views.Insert(index, view);
            _host.Insert(view, index + 1 < _views.Count ? _views[index + 1] : null);
            if (!_host.SingleActive || _activeViews.Count == 0)
                Activate(view);
        }

        public void Remove(object view)
        {
            if (_views.RemoveAll(v => v == view) == 0)
                throw new ArgumentException("The view is not in the region.", "view");
            _activeViews.RemoveAll(v => v == view);
            _host.Remove(view);
        }

        public void Activate(object view)
        {
            if (!Holds(_views, view))
                throw new ArgumentException("The view is not in the region.", "view");
            if (Holds(_activeViews, view))
                return;
            if (_host.SingleActive)
                _activeViews.Clear();
            _activeViews.Add(view);
            _host.Activate(view);
        }

        /// <summary>The host made the view the shown one (a tab selected by the user).</summary>
        internal void OnActivatedByHost(object view)
        {
            if (!Holds(_views, view) || Holds(_activeViews, view))
                return;
            if (_host.SingleActive)
                _activeViews.Clear();
            _activeViews.Add(view);
        }

        internal void Detach()
        {
            _host.Detach(_views.ToArray());
            _views.Clear();
            _activeViews.Clear();
        }

        public void RequestNavigate(string target)
        {
            RequestNavigate(target, null);
        }

        public void RequestNavigate(Uri target)
        {
            RequestNavigate(target, null);
        }

        public void RequestNavigate(string target, Action<NavigationResult> navigationCallback)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            RequestNavigate(new Uri(target, UriKind.RelativeOrAbsolute), navigationCallback);
        }

        /// <summary>
        /// This navigation has no journal and no IConfirmNavigationRequest step. Prism 4's
        /// navigation service, by contrast, lets active views confirm or cancel a request and
        /// records each navigation in the region's journal.
        /// </summary>
        private void RequestNavigate(Uri target, Action<NavigationResult> navigationCallback)
        {
            if (target == null)
                throw new ArgumentNullException("target");
            var context = new NavigationContext(target);
            Exception error = null;
            try
            {
                var name = TargetName(target);
                var view = _views.FirstOrDefault(v => (v.GetType().Name == name || v.GetType().FullName == name) && AcceptsNavigation(v, context));
                foreach (var active in _activeViews.ToArray())
                    ForEachNavigationAware(active, aware => aware.OnNavigatedFrom(context));
                if (view == null)
                {
                    view = _manager.CreateNavigationTarget(name);
                    if (!Holds(_views, view))
                        Add(view);
                }
                Activate(view);
                ForEachNavigationAware(view, aware => aware.OnNavigatedTo(context));
            }
            catch (Exception e)
            {
                error = e;
                if (navigationCallback == null)
                    Trace.WriteLine("Navigation to '" + target + "' failed: " + e);
            }
            if (navigationCallback != null)
                navigationCallback(new NavigationResult(error));
        }

        private static string TargetName(Uri target)
        {
            var name = target.IsAbsoluteUri ? target.AbsolutePath.Trim('/') : target.OriginalString;
            var query = name.IndexOf('?');
            return query < 0 ? name : name.Substring(0, query);
        }

        private static bool AcceptsNavigation(object view, NavigationContext context)
        {
            var accepts = true;
            ForEachNavigationAware(view, aware => accepts = accepts && aware.IsNavigationTarget(context));
            return accepts;
        }

        /// <summary>The view, then its DataContext, when they take part in navigation.</summary>
        private static void ForEachNavigationAware(object view, Action<INavigationAware> action)
        {
            var aware = view as INavigationAware;
            if (aware != null)
                action(aware);
            var dataContext = DataContextOf(view) as INavigationAware;
            if (dataContext != null && !ReferenceEquals(dataContext, view))
                action(dataContext);
        }

        // Read by reflection so that this class needs no WPF framework type.
        private static object DataContextOf(object view)
        {
            var property = view.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.Name == "DataContext" && p.GetIndexParameters().Length == 0);
            return property == null ? null : property.GetValue(view, null);
        }

        /// <summary>Views are told apart by reference, as Prism does (WPF's DependencyObject.Equals is the same).</summary>
        private static bool Holds(List<object> views, object view)
        {
            return views.Any(v => v == view);
        }

        private static int CompareBySortHint(object x, object y)
        {
            var hintX = SortHintOf(x);
            var hintY = SortHintOf(y);
            if (hintX == null)
                return hintY == null ? 0 : 1;
            if (hintY == null)
                return -1;
            return string.CompareOrdinal(hintX, hintY);
        }

        private static string SortHintOf(object view)
        {
            var attribute = (ViewSortHintAttribute)Attribute.GetCustomAttribute(view.GetType(), typeof(ViewSortHintAttribute));
            return attribute == null ? null : attribute.Hint;
        }

        /// <summary>
        /// Unlike Prism 4, whose Views collection also raises CollectionChanged as views are added
        /// and removed, this one gives no change notifications. It reads the region's live list,
        /// and each enumeration runs over a copy of that list.
        /// </summary>
        private sealed class ViewsCollection : IViewsCollection
        {
            private readonly List<object> _views;

            public ViewsCollection(List<object> views)
            {
                _views = views;
            }

            public bool Contains(object value)
            {
                return Holds(_views, value);
            }

            public IEnumerator<object> GetEnumerator()
            {
                return _views.ToList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
