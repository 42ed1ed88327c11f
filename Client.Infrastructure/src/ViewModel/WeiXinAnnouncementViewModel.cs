/*
 * Wraps one announcement for a context menu. Anyone can view it; only users whose CAS role is
 * ccnuadmin can edit or delete it. Viewing shows the content in a message box. Editing and
 * deleting open MahApps dialogs on the application's main window, which is cast to MetroWindow,
 * then send the change through the SignalR agent. Each handler first runs the matching base
 * handler through a small Before* helper.
 */
using System;
using Model;
using Model.WebApi;

using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.ViewModel;
using Microsoft.Practices.Prism.Commands;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using CommonServiceLocator;
using Client.Infrastructure.ContextMenuOperationBase;
using System.Windows;

namespace Client.Infrastructure.ViewModel
{
    public class WeiXinAnnouncementViewModel:ContextMenuItem
    {
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly ISignalRServiceAgent _signalRServiceAgent;

        public Model.WeiXinAnnouncement Model { get; set; }

        public WeiXinAnnouncementViewModel(
            ILoginBusinessService loginBusinessService
            ,IMetroMessageBoxService metroMessageBoxService
            ,ISignalRServiceAgent signalRServiceAgent
            )
        {
            _loginBusinessService = loginBusinessService;
            _metroMessageBoxService = metroMessageBoxService;
            _signalRServiceAgent = signalRServiceAgent;
        }

        public void FillWithModel(Model.WeiXinAnnouncement ann)
        {
            this.Model = ann;
        }

        public string MessageDate
        {
            get
            {
                // MessageCreateTime is turned into a date by ConvertFromJavaLong and formatted as
                // a short date in the current culture. The same string is used as the edit dialog
                // title and inside the delete prompt.
                return this.Model.MessageCreateTime.ConvertFromJavaLong().ToShortDateString();
            }
        }

        public override String ContextMenuTitle
        {
            get
            {
                if (this.Model!=null)
                {
                    return "教务通知：" + this.Model.MessageContent;
                }
                return "教务通知：";
            }
        }
        
        public override String EditItemTitle
        {
            get
            {
                return "编辑";
            }
        }

        public override bool CanView()
        {
            return true;
        }

        public override bool CanDelete()
        {
            return this._loginBusinessService.CurrentUser.UserCasRole == UserCasRoleEnum.ccnuadmin;
        }

        public override bool CanEdit()
        {
            return this._loginBusinessService.CurrentUser.UserCasRole == UserCasRoleEnum.ccnuadmin;
        }

        public override async void OnView()
        {
            this.BeforeView();
            await _metroMessageBoxService.ShowTextMessage(this.Model.MessageContent);
        }

        public override async void OnEdit()
        {
            this.BeforeEdit();

            // The dialog is prefilled with the current content. ShowInputAsync returns null on
            // cancel, so only an entered value is sent, as a new announcement carrying just the id
            // and the new text.
            var newContent = await DialogManager.ShowInputAsync((MetroWindow)Application.Current.MainWindow,
                this.MessageDate, this.Model.MessageContent);

            if(newContent != null)
            {
                await this._signalRServiceAgent.EditAnnouncement(new Model.WeiXinAnnouncement { Id = this.Model.Id, MessageContent = newContent });
            }
        }

        public override async void OnDelete()
        {
            this.BeforeDelete();

            // Asks for confirmation with affirmative and negative buttons; only an affirmative
            // answer sends the delete by id.
            var result = await DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "删除教务处公告",
                string.Format("删除{0}的教务处公告吗？", this.MessageDate),
                MessageDialogStyle.AffirmativeAndNegative);

            if(result==MessageDialogResult.Affirmative)
            {
                await _signalRServiceAgent.DeleteAnnouncement(this.Model.Id);
            }
        }

        /// <summary>
        /// These helpers call the base handlers that the async overrides run before their dialogs.
        /// </summary>
        void BeforeView()
        {
            base.OnView();
        }

        void BeforeEdit()
        {
            base.OnEdit();
        }

        void BeforeDelete()
        {
            base.OnDelete();
        }
    }
}
