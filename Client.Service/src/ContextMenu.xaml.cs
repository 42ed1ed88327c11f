/*
 * Hosts the context menu view: the constructor binds it to the injected view model, and it takes
 * keyboard focus whenever it becomes visible.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Client.Infrastructure.ViewModelInterface;

#endregion

namespace Client.Service
{
    // ContextMenu.xaml 的交互逻辑
    public partial class ContextMenu : UserControl
    {
        public ContextMenu(IContextMenuViewModel contextMenuViewModel)
        {
            InitializeComponent();
            DataContext = contextMenuViewModel;
        }

        private void ContextMenu_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // IsVisibleChanged also fires on hiding, so focus is requested only when the control
            // is now visible.
            if (Visibility == Visibility.Visible)
            {
                Focus();
            }
        }
    }
}
