using System;
using System.Collections.Generic;
using Client.CourseTabs.Learning.Learning;
using Client.CourseTabs.Learning.Panel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewInterface;
using MahApps.Metro.Controls;
using Microsoft.Practices.Prism.Regions;

namespace Client.CourseTabs.Learning
{
    /// <summary>
    /// LearningPanel.xaml 的交互逻辑
    /// </summary>
    [ViewSortHint("10")]
    public partial class LearningPanel : MetroTabItem, ICourseMainPageTabItemView
    {
        private readonly ILoginBusinessService _loginBusinessService;

        public LearningPanel(LearningPanelViewModel learningPanelViewModel, CatalogContentPanel catalogContentPanel,
            LearningUnitContentPanel learningUnitContentPanel, ILoginBusinessService loginBusinessService)
        {
            _loginBusinessService = loginBusinessService;
            InitializeComponent();
            DataContext = learningPanelViewModel;

            // This tab shows the catalog's structure; the statistics tab shows its own catalog
            // panel in progress mode.
            ((CatalogContentPanelViewModel)catalogContentPanel.DataContext).SetSturctMode();
            CatalogContent.Content = catalogContentPanel;
            LearningUnitContent.Content = learningUnitContentPanel;

            // Tab is offered only while the current login's course tab modules include
            // "LearningPanel".
            Rules = new List<Func<bool>>
            {
                () => _loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("LearningPanel")
            };
        }

        public List<Func<bool>> Rules { get; set; }
    }
}
