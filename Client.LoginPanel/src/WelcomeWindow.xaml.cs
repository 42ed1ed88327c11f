/*
 * Hosts the welcome view and binds it to the injected view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.LoginPanel
{
    /// <summary>
    /// WelcomeWindow.xaml 的交互逻辑
    /// </summary>
    public partial class WelcomeWindow : UserControl
    {
        public WelcomeWindow(WelcomeWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Runs the view model's load command each time Loaded fires, which can happen more
            // than once.
            Loaded += (sender, e) => viewModel.LoadedCommand.Execute();
        }
    }
}
