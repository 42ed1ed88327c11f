using System.Windows;
using MahApps.Metro.Controls;

namespace Client.CourseTabs.Learning.Panel
{
    /// <summary>
    /// ExtraResourcePanel.xaml 的交互逻辑
    /// </summary>
    public partial class ExtraResourcePanel : MetroTabItem
    {
        public ExtraResourcePanel(ExtraResourcePanelViewModel extraResourcePanelViewModel)
        {
            InitializeComponent();
            DataContext = extraResourcePanelViewModel;
        }

        /// <summary>
        /// The uploaded file goes into the folder being browsed.
        /// </summary>
        private void AddFileButton_OnClick(object sender, RoutedEventArgs e)
        {
            FolderFileUpload.Show(((ExtraResourcePanelViewModel)DataContext).CurrentExtraFolder.AddFileToThisFolder);
        }
    }
}
