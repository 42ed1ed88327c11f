/*
 * The course page's cloud-disk link. It shows while the current domain's course links contain
 * "CloudDiskLink", and following it calls IWuService.ShowCloudDisk. Unlike the forum link it has
 * one rule and no term check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure.ViewModelInterface;
using Client.Infrastructure.ServiceInterface;
using Client.MoocContentPanel.Interface;
using Microsoft.Practices.Prism.Commands;

namespace Client.MoocContentPanel.ViewModel
{
    public class CloudDiskLink : ICourseLinkViewModel
    {
        public string LinkHeader
        {
            get { return "云盘"; }
        }
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IWuService _wuService;

        public List<Func<bool>> Rules { get; private set; }

        public DelegateCommand GotoLinkCommand { get; private set; }

        /// <summary>
        /// No course-center service is injected, because no rule here looks at the current term.
        /// </summary>
        public CloudDiskLink(ILoginBusinessService loginBusinessService, IWuService wuService)
        {
            _loginBusinessService = loginBusinessService;
            _wuService = wuService;
            // An always-enabled command that only forwards to GotoLink.
            GotoLinkCommand = new DelegateCommand(GotoLink);

            // The terms name no cloud disk, so only the domain decides; ShowCloudDisk itself
            // refuses users who are not teachers.
            Rules = new List<Func<bool>>
            {
                () =>
                    _loginBusinessService.CurrentRegin.Model.CourseLinks.Contains("CloudDiskLink")
            };
        }

        /// <summary>
        /// Any refusal happens inside ShowCloudDisk; this method adds no check of its own.
        /// </summary>
        public void GotoLink()
        {
            _wuService.ShowCloudDisk();
        }
    }
}
