/*
 * Shows one file at a time in a single presenter unit inside the file presenter region. OpenFile
 * records the file, loads its preview path into the presenter and, for extra-folder files, raises
 * ExtendFolderFileOpened. ClosePresenter releases the presenter, hides the region and raises
 * ExtendFolderFileClosed for the same kind of file. The constructor subscribes to the
 * client-inactivity event, so the presenter also closes after a period without response.
 */
using Client.Infrastructure.ContextMenuOperationBase;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ViewModel.Folder;
using Client.Infrastructure.ViewModelInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using CommonServiceLocator;
using System;
using Client.Infrastructure.Configurations;
using System.Windows;
using System.Windows.Threading;

namespace Client.Presenter
{
    public class FilePresenterViewModel : NotificationObject, IFilePresenterViewModel
    {
        private readonly IEventAggregator _eventAggregator;

        private FileViewModel _presentingFile;

        public DelegateCommand ClosePresenterCommand { get; set; }
        public DelegateCommand PreviewMouseMoveCommand { get; set; }

        public event EventHandler ExtendFolderFileOpened;
        public event EventHandler ExtendFolderFileClosed;

        public FilePresenterViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            ClosePresenterCommand = new DelegateCommand(ClosePresenter);
            Presenter = new PresenterUnitsControl();
            // Any inactivity notification closes the presenter; the minutes value is ignored.
            _eventAggregator.GetEvent<ClientNoResponseInMinutesEvent>().Subscribe(OnTimeOut);
        }

        private void OnTimeOut(int minutes)
        {
            ClosePresenter();
        }

        private void ClosePresenter()
        {
            Presenter.Release();
            ServiceLocator.Current.GetInstance<ShellViewModel>().HideFilePresenterRegion();
            // PresentingFile is not cleared on close, so the sender is the file last opened.
            // Before any file has been opened it is null, the type test fails and no event is
            // raised.
            if (PresentingFile is ExtraFolderFileViewModel && (ExtendFolderFileClosed != null))
            {
                ExtendFolderFileClosed.Invoke(PresentingFile, new System.EventArgs());
            }
        }

        public FileViewModel PresentingFile
        {
            get
            {
                return _presentingFile;
            }
            set
            {
                // Reopening the same file skips this notification, but OpenFile still reloads the
                // presenter.
                if (object.Equals(value, _presentingFile))
                {
                    return;
                }
                _presentingFile = value;
                RaisePropertyChanged(() => PresentingFile);
            }
        }

        public void OpenFile(FileViewModel fileViewModel)
        {
            PresentingFile = fileViewModel;
            // The presenter gets the PreviewPath the file holds at the time of the call.
            Presenter.OpenFile(fileViewModel, fileViewModel.PreviewPath);
            if (PresentingFile is ExtraFolderFileViewModel && (ExtendFolderFileOpened != null))
            {
                ExtendFolderFileOpened.Invoke(PresentingFile, new System.EventArgs());
            }
        }

        public PresenterUnitsControl Presenter { get; set; }

        public bool IsMooc
        {
            // The configuration is read on every get and is not cached.
            get { return AppConfigurationManager.App == AppEnum.Mooc; }
        }

        public bool IsCloudDisk
        {
            get { return AppConfigurationManager.App == AppEnum.CloudDisk; }
        }
    }
}
