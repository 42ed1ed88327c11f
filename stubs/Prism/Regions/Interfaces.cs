// Stands in for Prism 4: Microsoft.Practices.Prism.Regions (the region interfaces and navigation types).
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Regions
{
    /// <summary>The regions of the application and the views registered with them.</summary>
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        /// <summary>The region shows a view of this type (resolved through the ServiceLocator) when it is created, or at once if it exists.</summary>
        void RegisterViewWithRegion(string regionName, Type viewType);

        /// <summary>The region shows the view this delegate returns when it is created, or at once if it exists.</summary>
        void RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);

        /// <summary>Navigates the named region (see IRegion.RequestNavigate); a region that does not exist is skipped.</summary>
        void RequestNavigate(string regionName, string source);
    }

    public interface IRegionCollection
    {
        /// <summary>The region of that name; KeyNotFoundException when there is none.</summary>
        IRegion this[string regionName] { get; }

        bool ContainsRegionWithName(string regionName);
    }

    /// <summary>A named place in the UI that shows views: one at a time (ContentControl, Selector) or all (ItemsControl).</summary>
    public interface IRegion
    {
        IViewsCollection Views { get; }

        void Add(object view);

        void Remove(object view);

        void Activate(object view);

        /// <summary>
        /// Shows the view named by the target: a view of the region whose type name (or full name) it is and that
        /// agrees to be the target (INavigationAware on the view or its DataContext), else one created from the
        /// container by that name. The active views get OnNavigatedFrom, the target OnNavigatedTo.
        /// </summary>
        void RequestNavigate(string target);

        void RequestNavigate(Uri target);

        /// <summary>As RequestNavigate(target); the callback gets the error, if any.</summary>
        void RequestNavigate(string target, Action<NavigationResult> navigationCallback);
    }

    public interface IViewsCollection : IEnumerable<object>
    {
        bool Contains(object value);
    }

    /// <summary>A view or view model that takes part in navigation.</summary>
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationContext
    {
        public NavigationContext(Uri uri)
        {
            Uri = uri;
        }

        /// <summary>The navigation target.</summary>
        public Uri Uri { get; private set; }
    }

    public class NavigationResult
    {
        internal NavigationResult(Exception error)
        {
            Error = error;
        }

        /// <summary>Null when the navigation succeeded.</summary>
        public Exception Error { get; private set; }
    }

    /// <summary>Orders the views of an ItemsControl or Selector region: by hint (ordinal), views without one last.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ViewSortHintAttribute : Attribute
    {
        public ViewSortHintAttribute(string hint)
        {
            Hint = hint;
        }

        public string Hint { get; private set; }
    }
}
