/*
 * An abstract base for the main window's view model. It builds the shell commands, applies the
 * configured theme, shows and hides two presenter windows, and asks for confirmation before the
 * application exits. Theme state lives in the client configuration section: each theme command
 * writes one setting there and then reapplies both accent and scene. FilePresenter and
 * CoursewarePresenter are injected by the container and cast to Window, so their implementations
 * must be windows. _outerBrowserUtility is not assigned here, so a subclass must set it before the
 * link commands run.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;
using Model;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.File;
using CommonServiceLocator;
using Microsoft.Win32;
using Unity;
using Client.Infrastructure.ViewInterface;
using PublishLogger;

namespace Client.Infrastructure.ViewModelInterface
{
    public abstract class ShellViewModel : NotificationObject
    {

        protected IOuterBrowserUtility _outerBrowserUtility;
        #region Publich Property

        public string CurrentVersion { get; set; }

        [Dependency]
        public IFilePresenter FilePresenter { get; set; }

        [Dependency]
        public ICoursewarePresenter CoursewarePresenter { get; set; }


        public ObservableCollection<LinkViewModel> Links { get; set; }

        private bool _isContextMenuOpen;
        public bool IsContextMenuOpen
        {
            get { return _isContextMenuOpen; }
            set
            {
                _isContextMenuOpen = value;
                RaisePropertyChanged(() => IsContextMenuOpen);
            }
        }

        public bool IsMooc
        {
            get
            {
                return AppConfigurationManager.App == AppEnum.MOOC;
            }
        }

        public bool IsCloudDisk
        {
            get
            {
                return AppConfigurationManager.App == AppEnum.CloudDisk;
            }
        }

        #endregion

        #region Publish Function

        public void ShowFilePresenter()
        {
            // A presenter with no owner yet gets the main window as owner.
            if (((Window)FilePresenter).Owner == null)
            {
                ((Window)FilePresenter).Owner = Application.Current.MainWindow;
            }
            // ShowDialog is modal and blocks until the window is hidden or closed. WPF rejects
            // ShowDialog on a window that is already visible, which is why this check comes first.
            if (((Window)FilePresenter).Visibility != Visibility.Visible)
            {
                ((Window)FilePresenter).ShowDialog();
            }
        }

        /// <summary>
        /// Hide keeps the window instance alive so it can be shown again; a closed WPF window
        /// cannot be shown a second time.
        /// </summary>
        public void HideFilePresenterRegion()
        {
            ((Window)FilePresenter).Hide();
        }

        public void ShowLearningRegion()
        {
            // The courseware window with no owner yet gets the main window as owner.
            if (((Window)CoursewarePresenter).Owner == null)
            {
                ((Window)CoursewarePresenter).Owner = Application.Current.MainWindow;
            }
            // Same guard as the file presenter: only a window that is not already visible is
            // opened modally.
            if (((Window)CoursewarePresenter).Visibility != Visibility.Visible)
            {
                ((Window)CoursewarePresenter).ShowDialog();
            }
        }

        public void HideLearningRegion()
        {
            ((Window)CoursewarePresenter).Hide();
        }

        public virtual void ShowContextMenu()
        {
            // The menu itself is driven by views bound to IsContextMenuOpen; overrides can do more
            // before or instead of opening it.
            IsContextMenuOpen = true;
        }

        public void HideContextMenu()
        {
            IsContextMenuOpen = false;
        }


        #endregion

        #region Command

        public DelegateCommand<string> ChangeThemeCommand { get; set; }



        public DelegateCommand<string> ChangeSceneCommand { get; set; }
        public DelegateCommand LoadedCommand { get; set; }
        public DelegateCommand HelpDocCommand { get; set; }
        public DelegateCommand HelpVideoCommand { get; set; }
        public DelegateCommand InstallationHelpCommand { get; set; }
        public DelegateCommand P2PMediaVideoCommand { get; set; }
        public DelegateCommand WmvHelpCommand { get; set; }

        /// <summary>
        /// 外链地址指令
        /// </summary>
        public DelegateCommand<string> GoToUrlCommand { get; set; }
        public DelegateCommand<string> CaCommand { get; set; }

        public DelegateCommand CloseCommand { get; set; }
        #endregion

        #region Constructor

        protected ShellViewModel()
        {
            // ChangeThemeCommand sets the accent colour and ChangeSceneCommand sets the app theme,
            // despite their names.
            ChangeThemeCommand = new DelegateCommand<string>(OnChangeAccent);
            ChangeSceneCommand = new DelegateCommand<string>(OnChangeTheme);

            CloseCommand = new DelegateCommand(OnClose);

            LoadedCommand = new DelegateCommand(WhenLoaded);

            HelpDocCommand = new DelegateCommand(OnHelpDoc);
            HelpVideoCommand = new DelegateCommand(OnHelpVideo);
            GoToUrlCommand = new DelegateCommand<string>(OnMainPage);
            CaCommand = new DelegateCommand<string>(OnCa);
            Links = new ObservableCollection<LinkViewModel>();

            // The saved theme is applied as soon as the view model is built, which needs
            // Application.Current to exist.
            InitTheme();
        }

        public void InitTheme()
        {
            // Both lookups match by name, and FirstOrDefault yields null when the configured name
            // matches nothing; that value goes to ChangeAppStyle as is.
            var accent = ThemeManager.Accents.FirstOrDefault(x => x.Name == AppConfigurationManager.ClientConfigurationSection.Accent);
            var scene = ThemeManager.AppThemes.FirstOrDefault(x => x.Name == AppConfigurationManager.ClientConfigurationSection.Theme);
            ThemeManager.ChangeAppStyle(Application.Current,accent, scene);
        }
        private void OnCa(string qq)
        {
            _outerBrowserUtility.LuanchQqSession(qq);
        }

        private void OnChangeTheme(string themeName)
        {

            // The name is stored in configuration before the lookup, so the lookup below finds the
            // new theme, while the accent keeps its stored value.
            AppConfigurationManager.ClientConfigurationSection.Theme = themeName;
            var accent = ThemeManager.Accents.FirstOrDefault(x => x.Name == AppConfigurationManager.ClientConfigurationSection.Accent);
            var scene = ThemeManager.AppThemes.FirstOrDefault(x => x.Name == AppConfigurationManager.ClientConfigurationSection.Theme);
            ThemeManager.ChangeAppStyle(Application.Current, accent, scene);
        }

        private void OnChangeAccent(string accentName)
        {

            // Mirror of OnChangeTheme: only the accent setting changes, and the current theme is
            // reused.
            AppConfigurationManager.ClientConfigurationSection.Accent = accentName;
            var accent = ThemeManager.Accents.FirstOrDefault(x => x.Name == AppConfigurationManager.ClientConfigurationSection.Accent);
            var scene = ThemeManager.AppThemes.FirstOrDefault(x => x.Name == AppConfigurationManager.ClientConfigurationSection.Theme);
            ThemeManager.ChangeAppStyle(Application.Current, accent, scene);
        }



        private void OnMainPage(string url)
        {

            _outerBrowserUtility.GotoPage(url);
        }

        private void OnHelpDoc()
        {

            // The help document is described by a fixed preview location, size and the xps MIME
            // type. It is then opened through a container-resolved FileViewModel's view action.
            FileModel fileModel = new FileModel
            {
                Name = "帮助文档",
                SizePreview = 1861860,
                UrlPreview = "/cloudapi/buckets/bucket-2013_08_10_11_44_25_0425/objects/object-2014_07_10_11_23_28_0861",
                TypePreview = FileTypeDict.ExtMimeDict["xps"]
            };
            FileViewModel viewMode = ServiceLocator.Current.GetInstance<FileViewModel>();
            viewMode.FillWithModel(fileModel);
            viewMode.OnView();
        }

        private void OnHelpVideo()
        {

            // Same path as the help document, but with the wmv MIME type and a preview size of
            // zero.
            FileModel fileModel = new FileModel
            {
                Name = "视频教程",
                SizePreview = 0,
                UrlPreview = "53028cc6000ead5f34abf5bd092a5691",
                TypePreview = FileTypeDict.ExtMimeDict["wmv"]
            };
            FileViewModel viewMode = ServiceLocator.Current.GetInstance<FileViewModel>();
            viewMode.FillWithModel(fileModel);
            viewMode.OnView();
        }

        public void WhenLoaded()
        {
            // Only windows already open when this runs get these dialog defaults; windows opened
            // later keep their own options.
            foreach (var window in Application.Current.Windows)
            {
                if(window is MetroWindow)
                {
                    ((MetroWindow)window).MetroDialogOptions.AffirmativeButtonText = "确定";
                    ((MetroWindow)window).MetroDialogOptions.NegativeButtonText = "取消";
                    ((MetroWindow)window).MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
                    ((MetroWindow)window).MetroDialogOptions.AnimateHide = false;
                    ((MetroWindow)window).MetroDialogOptions.AnimateShow = false;
                }
            }
        }

        /// <summary>
        /// Because this is async void, any exception from the dialog must be caught here, or no
        /// caller would observe it.
        /// </summary>
        public async void OnClose()
        {

           

            try
            {
 
                // The main window is cast to MetroWindow to show the dialog. A failed cast or a
                // dialog error lands in the catch below. Choosing the negative button leaves the
                // application running.
                var closeResult = await ((MetroWindow)Application.Current.MainWindow).ShowMessageAsync("提示", "您确定要退出吗？", MessageDialogStyle.AffirmativeAndNegative);

                if (closeResult == MessageDialogResult.Affirmative)
                {
                    OnCloseAffirmative();
                }
            }
            catch (Exception ex)
            {
                // On any failure the application still exits, and the error message is then
                // written to the log.
                OnCloseAffirmative();
                LogCls.WriteLog(LogCls.LogPath, "Client.Infrastructure.ViewModelInterface.ShellViewModel.OnClose__________" + ex.Message.ToString());
            }

        }

        /// <summary>
        /// Subclasses can override this to change what a confirmed exit does; by default it shuts
        /// down the whole application.
        /// </summary>
        public virtual void OnCloseAffirmative()
        { 
            Application.Current.Shutdown();
        }

        #endregion
    }
}
