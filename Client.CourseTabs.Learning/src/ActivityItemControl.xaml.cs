using System.Windows;
using System.Windows.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.Folder;
using CommonServiceLocator;
using Model.Behavior;
using Model.WebApi;

namespace Client.CourseTabs.Learning
{
    /// <summary>
    /// ActivityItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class ActivityItemControl : UserControl
    {
        /// <summary>
        /// Code-behind loads the XAML and starts the upload of a file into this activity.
        /// </summary>
        public ActivityItemControl()
        {
            InitializeComponent();
        }

        private void AddFileButton_OnClick(object sender, RoutedEventArgs e)
        {
            FolderFileUpload.Show(((ActivityFolderViewModel)DataContext).AddFileToThisFolder);
        }
    }
}
