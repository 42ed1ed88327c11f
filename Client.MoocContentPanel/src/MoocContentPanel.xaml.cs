/*
 * User control that hosts the Mooc content region. It binds to its view model and registers the
 * inner ContentPanel under MoocContentRegion, so navigations such as the course page's back
 * command land there. Its Rules hold only when the app is MoocAssistant and the current user's
 * domain parts include the selected reign's id. Because these are lambdas, they read login state
 * when checked, not at construction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using Microsoft.Practices.Prism.Regions;
using System.Linq;

namespace Client.MoocContentPanel
{
    public partial class MoocContentPanel : UserControl, IContentPanel
    {
        readonly ILoginBusinessService _loginBusinessService;
        public MoocContentPanel(MoocContentPanelViewModel moocContentPanelViewModel, ILoginBusinessService loginBusinessService)
        {
            InitializeComponent();
            _loginBusinessService = loginBusinessService;
            DataContext = moocContentPanelViewModel;
            RegionManager.SetRegionName(ContentPanel, RegionNames.MoocContentRegion);
            
            Rules = new List<Func<bool>>
                 {
                     () => AppConfigurationManager.App == AppEnum.MoocAssistant,
                     () => _loginBusinessService.CurrentUser.Model.DomainParts.Any(dp => dp == _loginBusinessService.SelectedReign.Model.ReignId) 
                 };
        }

        public List<Func<bool>> Rules { get; private set; }
    }
}
