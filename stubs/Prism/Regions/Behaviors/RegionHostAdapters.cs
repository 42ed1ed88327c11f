// Stands in for Prism 4: Microsoft.Practices.Prism.Regions.Behaviors (how a region drives its WPF host element).
// The only code of the stand-in that uses WPF framework types; nothing reaches it until an element is named a region.
// (It is also what gives the namespace Microsoft.Practices.Prism.Regions.Behaviors, which Client.Service imports, a type.)
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Microsoft.Practices.Prism.Regions.Behaviors
{
    /// <summary>Creates the host for a region element: Selector (e.g. TabControl), ItemsControl or ContentControl.</summary>
    internal static class RegionHostAdapters
    {
        internal static IRegionHost Create(DependencyObject element, Region region)
        {
            var selector = element as Selector;
            if (selector != null)
                return new SelectorHost(selector, region);
            var itemsControl = element as ItemsControl;
            if (itemsControl != null)
                return new ItemsControlHost(itemsControl);
            var contentControl = element as ContentControl;
            if (contentControl != null)
                return new ContentControlHost(contentControl);
            throw new InvalidOperationException("A region cannot be hosted by a " + element.GetType().FullName
                + "; use a ContentControl, a Selector or an ItemsControl.");
        }

        /// <summary>Runs the action once the element is loaded (at once if it is, or if it is no FrameworkElement).</summary>
        internal static void WhenLoaded(DependencyObject element, Action action)
        {
            var frameworkElement = element as FrameworkElement;
            if (frameworkElement == null || frameworkElement.IsLoaded)
            {
                action();
                return;
            }
            RoutedEventHandler onLoaded = null;
            onLoaded = (sender, e) =>
            {
                frameworkElement.Loaded -= onLoaded;
                action();
            };
            frameworkElement.Loaded += onLoaded;
        }

        /// <summary>Shows the active view as its Content.</summary>
        private sealed class ContentControlHost : IRegionHost
        {
            private readonly ContentControl _control;

            public ContentControlHost(ContentControl control)
            {
                _control = control;
            }

            public bool SingleActive
            {
                get { return true; }
            }

            public void Insert(object view, object before)
            {
            }

            public void Remove(object view)
            {
                if (ReferenceEquals(_control.Content, view))
                    _control.Content = null;
            }

            public void Activate(object view)
            {
                _control.Content = view;
            }

            public void Detach(IEnumerable<object> views)
            {
                foreach (var view in views)
                    Remove(view);
            }
        }

        /// <summary>Shows every view as an item, in the region's order.</summary>
        private class ItemsControlHost : IRegionHost
        {
            protected readonly ItemsControl Control;

            public ItemsControlHost(ItemsControl control)
            {
                Control = control;
            }

            public virtual bool SingleActive
            {
                get { return false; }
            }

            public void Insert(object view, object before)
            {
                var index = before == null ? -1 : Control.Items.IndexOf(before);
                if (index < 0)
                    Control.Items.Add(view);
                else
                    Control.Items.Insert(index, view);
            }

            public void Remove(object view)
            {
                Control.Items.Remove(view);
            }

            public virtual void Activate(object view)
            {
            }

            public virtual void Detach(IEnumerable<object> views)
            {
                foreach (var view in views)
                    Remove(view);
            }
        }

        /// <summary>Views are items; the active view is the selected one, and selecting an item activates it.</summary>
        private sealed class SelectorHost : ItemsControlHost
        {
            private readonly Region _region;

            public SelectorHost(Selector selector, Region region)
                : base(selector)
            {
                _region = region;
                selector.SelectionChanged += OnSelectionChanged;
            }

            public override bool SingleActive
            {
                get { return true; }
            }

            public override void Activate(object view)
            {
                ((Selector)Control).SelectedItem = view;
            }

            public override void Detach(IEnumerable<object> views)
            {
                ((Selector)Control).SelectionChanged -= OnSelectionChanged;
                base.Detach(views);
            }

            private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // SelectionChanged bubbles up from selectors inside the views; only this selector's own counts.
                if (!ReferenceEquals(e.OriginalSource, Control))
                    return;
                var selected = ((Selector)Control).SelectedItem;
                if (selected != null)
                    _region.OnActivatedByHost(selected);
            }
        }
    }
}
