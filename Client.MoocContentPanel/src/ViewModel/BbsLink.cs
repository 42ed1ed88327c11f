/*
 * The course page's forum link. It shows only while both rules hold: the current domain's course
 * links contain "BbsLink" and so do the current term's links. Following it calls the IWuService,
 * which the content panel module registers as a single shared instance, to open the forum.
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
    public class BbsLink : ICourseLinkViewModel
    {
        public string LinkHeader
        {
            get { return "论坛"; }
        }
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;
        private readonly IWuService _wuService;

        public List<Func<bool>> Rules { get; private set; }

        public DelegateCommand GotoLinkCommand { get; private set; }

        public BbsLink(ILoginBusinessService loginBusinessService, ICourseCenterBusinessService courseCenterBusinessService, IWuService wuService)
        {
            _loginBusinessService = loginBusinessService;
            _courseCenterBusinessService = courseCenterBusinessService;
            _wuService = wuService;
            // DelegateCommand built from an Action alone, so its CanExecute is always true.
            // Whether the link appears is left entirely to Rules.
            GotoLinkCommand = new DelegateCommand(GotoLink);

            // Both lambdas read state each time they run, so a later change of domain or term
            // changes the result. The domain and the term must each list the link, not just one of
            // them.
            Rules = new List<Func<bool>>
            {
                () =>
                    _loginBusinessService.CurrentRegin.Model.CourseLinks.Contains("BbsLink")
                    ,() =>
                    _courseCenterBusinessService.CurrentTerm.TermLinks.Contains("BbsLink")
            };
        }

        /// <summary>
        /// Public, so the forum can be opened directly as well as through GotoLinkCommand; both
        /// paths end in GoToBbs.
        /// </summary>
        public void GotoLink()
        {
            _wuService.GoToBbs();
        }
    }
}
