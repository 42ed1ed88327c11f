using System.Collections.ObjectModel;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;

namespace Client.CourseCenter.Panel
{
    public class WeiXinAnnoucementPanelViewModel : NotificationObject, ITabItemViewModel
    {
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;


        /// <summary>
        /// Page index kept for paging; CurrentPageString is the text form the view binds to.
        /// </summary>
        private int CurrentPage { get; set; }


        private string _currentPageString;
        public string CurrentPageString
        {
            get { return _currentPageString; }
            set
            {
                // Skips the change notification when the text is unchanged, avoiding needless
                // rebinding.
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

        /// <summary>
        /// Created in the constructor so the view can bind to it before any announcements arrive.
        /// </summary>
        public ObservableCollection<WeiXinAnnouncementViewModel> Annoucments { get; set; }

        /// <summary>
        /// Plain auto-properties: changing them raises no change notification, so bound controls
        /// will not refresh on their own.
        /// </summary>
        public bool IsTheEndPage { get; set; }
        public bool IsTheFirstPage { get; set; }

        /// <summary>
        /// The commands are not created here and stay null until they are assigned elsewhere.
        /// </summary>
        public WeiXinAnnoucementPanelViewModel(ILoginBusinessService loginBusinessService,
            IExceptionCollectingService exceptionCollectingService)
        {
            _loginBusinessService = loginBusinessService;
            _exceptionCollectingService = exceptionCollectingService;
            Annoucments = new ObservableCollection<WeiXinAnnouncementViewModel>();
        }

        public string Header
        {
            // Tab header text, fixed as "教务公告".
            get { return "教务公告"; }
        }
    }
}
