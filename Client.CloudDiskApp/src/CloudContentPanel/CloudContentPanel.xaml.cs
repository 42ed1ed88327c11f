using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ViewInterface;
using Microsoft.Practices.Prism.Regions;

namespace Client.CloudContentPanel
{
    /// <summary>
    /// The cloud-disk client's content: the tabs of CloudDiskContentRegion (the cloud-disk folders
    /// and the courses that can be dragged to the MOOC client). It sets no rule of its own.
    /// </summary>
    public partial class CloudContentPanel : UserControl, IContentPanel
    {
        public CloudContentPanel()
        {
            InitializeComponent();
            RegionManager.SetRegionName(ContentPanel, RegionNames.CloudDiskContentRegion);
            Rules = new List<Func<bool>>();
        }

        public List<Func<bool>> Rules { get; private set; }
    }
}
