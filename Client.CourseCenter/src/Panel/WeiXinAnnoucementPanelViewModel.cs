/*
 * Pages through announcements fetched from the SignalR service agent. The load, refresh, previous
 * and next commands all go through LoadPage, which awaits one page, rebuilds the bound collection
 * from item view models taken from the service locator, and then updates the page number, label
 * and first/last flags. CurrentPage changes only after a page has been fetched, so refresh and the
 * paging commands always work from the last page actually shown. Before the first load CurrentPage
 * is 0.
 */
using System;
using System.Collections.ObjectModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using PublishLogger;

namespace Client.CourseCenter.Panel
{
    public class WeiXinAnnoucementPanelViewModel : NotificationObject, ITabItemViewModel
    {
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;
        private readonly ISignalRServiceAgent _signalRServiceAgent;

        /// <summary>
        /// The hub sends ten announcements a page; a shorter page is the last one.
        /// </summary>
        private const int PageSize = 10;


        private int CurrentPage { get; set; }


        private string _currentPageString;
        public string CurrentPageString
        {
            get { return _currentPageString; }
            set
            {
                // Returning early on an equal value keeps PropertyChanged from firing when a
                // reload shows the same page again.
                if (value == _currentPageString) return;
                _currentPageString = value;
                RaisePropertyChanged(() => CurrentPageString);
            }
        }


        /// <summary>
        /// Go to the previous page 
        /// </summary>
        public DelegateCommand PreviousPageCommand { get; set; }
        /// <summary>
        /// Go to the next page
        /// </summary>
        public DelegateCommand NextPageCommand { get; set; }
        /// <summary>
        /// When the page is loaded
        /// </summary>
        public DelegateCommand OnLoadedCommand { get; set; }
        public DelegateCommand RefreshCommand { get; set; }

        public ObservableCollection<WeiXinAnnouncementViewModel> Annoucments { get; set; }

        public bool IsTheEndPage { get; set; }
        public bool IsTheFirstPage { get; set; }

        /// <summary>
        /// Loading shows the first page; refresh reloads the current one.
        /// </summary>
        public WeiXinAnnoucementPanelViewModel(ILoginBusinessService loginBusinessService,
            IExceptionCollectingService exceptionCollectingService, ISignalRServiceAgent signalRServiceAgent)
        {
            _loginBusinessService = loginBusinessService;
            _exceptionCollectingService = exceptionCollectingService;
            _signalRServiceAgent = signalRServiceAgent;
            Annoucments = new ObservableCollection<WeiXinAnnouncementViewModel>();
            OnLoadedCommand = new DelegateCommand(() => LoadPage(1));
            RefreshCommand = new DelegateCommand(() => LoadPage(CurrentPage));
            // The CanExecute checks read plain flags that raise no change notification, so the
            // buttons update only when LoadPage calls RaiseCanExecuteChanged.
            PreviousPageCommand = new DelegateCommand(() => LoadPage(CurrentPage - 1), () => !IsTheFirstPage);
            NextPageCommand = new DelegateCommand(() => LoadPage(CurrentPage + 1), () => !IsTheEndPage);
        }

        /// <summary>
        /// A failure is collected and logged, and the page shown stays as it was.
        /// </summary>
        private async void LoadPage(int page)
        {
            try
            {
                var announcements = await _signalRServiceAgent.GetAnnouncements(page);
                // The list is cleared only after the await returns, so a fetch that throws leaves
                // the previous page in view.
                Annoucments.Clear();
                foreach (var announcement in announcements)
                {
                    // Each item gets a fresh view model from the container, which is then filled
                    // from the fetched model.
                    var viewModel = ServiceLocator.Current.GetInstance<WeiXinAnnouncementViewModel>();
                    viewModel.FillWithModel(announcement);
                    Annoucments.Add(viewModel);
                }
                CurrentPage = page;
                // The label puts the page number inside fixed surrounding text.
                CurrentPageString = "第" + page + "页";
                // Any page at or below 1 counts as the first, so Previous is disabled there.
                IsTheFirstPage = page <= 1;
                // A page of 7 marks the end and disables Next. A full last page of 10 leaves Next
                // enabled, and the next fetch comes back shorter, for example with 0 items, which
                // then sets the flag.
                IsTheEndPage = Annoucments.Count < PageSize;
                PreviousPageCommand.RaiseCanExecuteChanged();
                NextPageCommand.RaiseCanExecuteChanged();
            }
            catch (Exception ex)
            {
                _exceptionCollectingService.Collect(ex);
                LogCls.WriteLog(LogCls.LogPath, "<WeiXinAnnoucementPanelViewModel.LoadPage>__________" + ex.Message.ToString());
            }
        }

        public string Header
        {
            // A fixed tab title, not bound to any data.
            get { return "教务公告"; }
        }
    }
}
