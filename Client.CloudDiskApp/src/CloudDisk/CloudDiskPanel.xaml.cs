using System.Windows;
using System.Windows.Input;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Regions;

namespace Client.CloudDisk
{
    /// <summary>
    /// CloudDiskPanel.xaml 的交互逻辑
    /// </summary>
    [ViewSortHint("10")]
    public partial class CloudDiskPanel : MetroTabItem
    {
        public CloudDiskPanel(CloudDiskPanelViewModel cloudDiskPanelViewModel)
        {
            InitializeComponent();
            DataContext = cloudDiskPanelViewModel;
            Loaded += (sender, e) => cloudDiskPanelViewModel.LoadedCommand.Execute();
        }

        /// <summary>
        /// Holding the left button while moving over a folder or file drags its view model.
        /// </summary>
        private void Item_OnMouseMove(object sender, MouseEventArgs e)
        {
            var item = (FrameworkElement)sender;
            if (e.LeftButton != MouseButtonState.Pressed || item.DataContext == null)
                return;
            DragDrop.DoDragDrop(item, new DataObject(typeof(object), item.DataContext), DragDropEffects.Move);
        }

        /// <summary>
        /// A file dropped on a folder moves into it, and so does another folder; a folder dropped
        /// on itself stays where it is.
        /// </summary>
        private void Directory_OnDrop(object sender, DragEventArgs e)
        {
            var destination = (DirectoryViewModel)((FrameworkElement)sender).DataContext;
            var dropped = e.Data.GetData(typeof(object));
            var file = dropped as DirectoryFileViewModel;
            var directory = dropped as DirectoryViewModel;
            if (file != null)
                destination.MoveFileToThisDirectory(file);
            else if (directory != null && directory != destination)
                destination.MoveDirectoryToThisDirectory(directory);
        }
    }
}
