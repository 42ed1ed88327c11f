/*
 * Code-behind for the catalog panel: it binds the injected view model and handles mouse input on
 * two topic lists and the tabs. Wheel scrolling on each list is forwarded by hand to the
 * ScrollViewer inside that list's visual tree. Tab clicks are cancelled when the view model's Mode
 * is ForProgressShow.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Infrastructure;
using Client.Infrastructure.Utilities;
using Client.Infrastructure.ViewModel.File;
using CommonServiceLocator;
using Model.Behavior;
using Model.WebApi;

namespace Client.CourseTabs.Learning.Panel
{
    /// <summary>
    /// CatalogContentPanel.xaml 的交互逻辑
    /// </summary>
    public partial class CatalogContentPanel
    {
        public CatalogContentPanel(CatalogContentPanelViewModel catalogContentPanelViewModel)
        {
            InitializeComponent();
            DataContext = catalogContentPanelViewModel;
        }

        /// <summary>
        /// The offset moves opposite to the wheel delta: Delta 120 (wheel turned away from the
        /// user) lowers the offset by 120, so the list scrolls up. Handling it in the preview phase
        /// means this list scrolls before any inner element sees the wheel.
        /// </summary>
        private void SpecialTopicList_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scroll = GetChild.GetVisualChild<ScrollViewer>(SpecialTopicList);
            scroll.ScrollToVerticalOffset(scroll.VerticalOffset + e.Delta * -1);
        }

        private void CourseTopicList_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scroll = GetChild.GetVisualChild<ScrollViewer>(CourseTopicList);
            scroll.ScrollToVerticalOffset(scroll.VerticalOffset + e.Delta * -1);
        }

        /// <summary>
        /// Marking the preview press as handled stops the mouse press from reaching the tab, so
        /// tabs cannot be switched by clicking while the panel only shows progress. In any other
        /// mode the click passes through unchanged.
        /// </summary>
        private void Tab_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (((CatalogContentPanelViewModel)DataContext).Mode == CatalogContentPanelViewModel.CatalogUsage.ForProgressShow)
            {
                e.Handled = true;
            }
        }
    }
}
