/*
 * Base class for view models that drive a MahApps Metro dialog shown on the application's main
 * window. A derived class sets HostDialog to the dialog it controls. The OK and Cancel commands
 * built in the constructor both end in HideDialog unless overridden. ShowErrorMessage briefly
 * swaps that dialog for a message box and then brings it back.
 */
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows;

namespace Client.Infrastructure
{
    public abstract class DialogViewModelBase : NotificationObject
    {
        public BaseMetroDialog HostDialog { get; set; }

        public DelegateCommand MessageBoxCancelCommand { get; set; }

        public DelegateCommand MessageBoxOkCommand { get; set; }

        protected DialogViewModelBase()
        {
            MessageBoxCancelCommand = new DelegateCommand(OnMessageBoxCancel);
            MessageBoxOkCommand = new DelegateCommand(OnMessageBoxOk);
        }


        public virtual async void OnMessageBoxOk()
        {
            await HideDialog();
        }

        public virtual async void OnMessageBoxCancel()
        {
            await HideDialog();
        }

        public async Task HideDialog()
        {
            await DialogManager.HideMetroDialogAsync((MetroWindow)Application.Current.MainWindow, this.HostDialog);
        }

        public async void ShowErrorMessage(string messageheader, string message)
        {
            // The host dialog is hidden first and the message box is awaited until dismissed, then
            // the same HostDialog instance is shown again, so its view model state is kept.
            await HideDialog();
            await DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, messageheader, message);
            await DialogManager.ShowMetroDialogAsync((MetroWindow)Application.Current.MainWindow, this.HostDialog);
        }
    }
}
