/*
 * Hosts the course center's main view. It binds to the injected view model and names its Tab
 * control as the course center tab region, so tab content can be placed into it.
 */
using Microsoft.Practices.Prism.Regions;
using System.Windows.Controls;
using Client.Infrastructure;

namespace Client.CourseCenter
{
    /// <summary>
    /// CourseCenterPanel.xaml 的交互逻辑
    /// </summary>
    public partial class CourseCenterPanel : UserControl
    {
        public CourseCenterPanel(CourseCenterPanelViewModel courseCenterPanelViewModel, IRegionManager regionManager)
        {
            InitializeComponent();
            this.DataContext = courseCenterPanelViewModel;
            RegionManager.SetRegionName(Tab, RegionNames.CourseCenterTabRegion);
        }
    }
}
