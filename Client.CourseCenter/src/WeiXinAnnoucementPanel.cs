/*
 * Tab item that binds to the announcement view model and asks it to load the first page when
 * shown. It also supplies a rule that passes only when the selected reign's course-center modules
 * include this panel's name.
 */
using System.Collections.Generic;
using System.Linq;
using Client.CourseTabs.Learning.Interface;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModelInterface;
using MahApps.Metro.Controls;

namespace Client.CourseCenter
{
    public partial class WeiXinAnnoucementPanel : MetroTabItem, ICourseCenterContentPanel
    {
        public List<System.Func<bool>> Rules { get; set; }

        public WeiXinAnnoucementPanel(Panel.WeiXinAnnoucementPanelViewModel weiXinAnnoucementPanelViewModel,
            ILoginBusinessService loginBusinessService)
        {
            InitializeComponent();
            DataContext = weiXinAnnoucementPanelViewModel;
            // WPF can raise Loaded more than once, for example when the tab is shown again, and
            // each time the view model reloads page 1.
            Loaded += (sender, e) => weiXinAnnoucementPanelViewModel.OnLoadedCommand.Execute();
            Rules = new List<System.Func<bool>>()
            {
                () => loginBusinessService.SelectedReign.Model.CourseCenterModules.Contains("WeiXinAnnoucementPanel"),
            };
        }
    }
}
