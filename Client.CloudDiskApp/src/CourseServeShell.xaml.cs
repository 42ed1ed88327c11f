/*
 * Main window: it takes the injected shell view model as its DataContext and names three regions
 * for modules to fill. It hides the context menu on a left click and hands closing to the view
 * model.
 */
using System.Windows;
using System.Windows.Input;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.ViewModel;

namespace Client.CloudDiskApp
{
    /// <summary>
    /// CloudDiskShell.xaml 的交互逻辑
    /// </summary>
    public partial class CloudDiskShell : MetroWindow
    {
        public CloudDiskShell(ShellViewModel cloudDiskShellViewModel, IMetroMessageBoxService metroMessageBoxService, IRegionManager regionManager)
        {
            InitializeComponent();
            metroMessageBoxService.SetParentWindow(this);
            this.DataContext = cloudDiskShellViewModel;
            // These names must match the RegionNames values that modules use to place their views.
            RegionManager.SetRegionName(this.ErrorReportRegion, RegionNames.ErrorReportRegion);
            RegionManager.SetRegionName(this.ContextMenuRegion, RegionNames.ContextMenuRegion);
            RegionManager.SetRegionName(this.MainRegion, RegionNames.MainRegion);
        }

        private void Shell_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((ShellViewModel)this.DataContext).HideContextMenu();
        }

        private void CloudDiskShell_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The close is always cancelled here, and the view model's OnClose decides whether the
            // application ends. The cast expects the CloudDiskShellViewModel registered for
            // ShellViewModel.
            e.Cancel = true;
            ((CloudDiskShellViewModel)this.DataContext).OnClose();
        }
    }
}
