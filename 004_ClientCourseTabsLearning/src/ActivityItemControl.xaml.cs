using System.Windows;
using System.Windows.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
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
        /// Code-behind only loads the XAML; this class declares no members of its own.
        /// </summary>
        public ActivityItemControl()
        {
            InitializeComponent();
        }
    }
}
