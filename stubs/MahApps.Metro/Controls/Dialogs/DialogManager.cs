// Stand-in for MahApps.Metro.Controls.Dialogs.DialogManager: the dialog calls on a MetroWindow
// (also callable as extension methods). Each dialog is a window owned by the MetroWindow:
// ShowMetroDialogAsync shows the caller's dialog modally and completes once it is on screen (the
// caller closes it later with HideMetroDialogAsync); ShowMessageAsync and ShowInputAsync show a
// modal message / text box and complete with the user's answer; ShowProgressAsync shows a
// non-modal progress window and hands back its controller.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;

namespace MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        /// <summary>
        /// Shows <paramref name="dialog"/> in a modal window over <paramref name="window"/>; the
        /// task completes when the dialog window is loaded. Showing a dialog that is already shown
        /// changes nothing.
        /// </summary>
        public static Task ShowMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog)
        {
            Check(window);
            if (dialog == null)
                throw new ArgumentNullException("dialog");
            if (!window.Dispatcher.CheckAccess())
                return window.Dispatcher.InvokeAsync(() => ShowMetroDialogAsync(window, dialog)).Task.Unwrap();

            if (dialog.HostWindow != null)
                return ((DialogWindow)dialog.HostWindow).ShownTask;

            var host = new DialogWindow(window, dialog.Title, true);
            host.SetBinding(Window.TitleProperty, new Binding("Title") { Source = dialog });
            // The dialog sits in the window as it would sit in the MetroWindow's overlay.
            host.DataContext = window.DataContext;
            var frame = new Border { Padding = new Thickness(12), Child = (UIElement)dialog.Content };
            host.Content = frame;
            dialog.HostWindow = host;
            host.Finished += (s, e) =>
            {
                frame.Child = null; // free the view, so it can be shown again
                if (dialog.HostWindow == host)
                    dialog.HostWindow = null;
            };
            host.Open(true);
            return host.ShownTask;
        }

        /// <summary>
        /// Closes the window <paramref name="dialog"/> is shown in; the task completes once it has
        /// closed. A dialog that is not shown is left alone.
        /// </summary>
        public static Task HideMetroDialogAsync(this MetroWindow window, BaseMetroDialog dialog)
        {
            Check(window);
            if (dialog == null)
                throw new ArgumentNullException("dialog");
            if (!window.Dispatcher.CheckAccess())
                return window.Dispatcher.InvokeAsync(() => HideMetroDialogAsync(window, dialog)).Task.Unwrap();

            var host = (DialogWindow)dialog.HostWindow;
            if (host == null)
                return Task.CompletedTask;
            host.CloseDialog();
            return host.ClosedTask;
        }

        /// <summary>
        /// Shows a modal message with an OK button (and a Cancel button for
        /// AffirmativeAndNegative); completes with the button pressed, Negative when the window
        /// is closed otherwise. Button texts come from <paramref name="settings"/>, else from the
        /// window's MetroDialogOptions.
        /// </summary>
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message,
            MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            Check(window);
            if (!window.Dispatcher.CheckAccess())
                return window.Dispatcher.InvokeAsync(() => ShowMessageAsync(window, title, message, style, settings)).Task.Unwrap();

            settings = SettingsFor(window, settings);
            var answer = MessageDialogResult.Negative;
            var host = new DialogWindow(window, title, false);
            var body = host.UseBody();
            body.Children.Add(DialogWindow.MessageText(message));
            var buttons = DialogWindow.ButtonRow(body);
            var ok = DialogWindow.AddButton(buttons, settings.AffirmativeButtonText ?? "OK", () =>
            {
                answer = MessageDialogResult.Affirmative;
                host.CloseDialog();
            });
            ok.IsDefault = true;
            if (style == MessageDialogStyle.AffirmativeAndNegative)
                DialogWindow.AddButton(buttons, settings.NegativeButtonText ?? "Cancel", host.CloseDialog).IsCancel = true;
            host.Loaded += (s, e) => ok.Focus();

            var result = new TaskCompletionSource<MessageDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            host.Finished += (s, e) =>
            {
                if (host.Error != null)
                    result.TrySetException(host.Error);
                else
                    result.TrySetResult(answer);
            };
            host.Open(true);
            return result.Task;
        }

        /// <summary>
        /// Shows a modal message with a text box (starting with settings.DefaultText) and OK /
        /// Cancel; completes with the text on OK, null on Cancel or when the window is closed.
        /// </summary>
        public static Task<string> ShowInputAsync(this MetroWindow window, string title, string message,
            MetroDialogSettings settings = null)
        {
            Check(window);
            if (!window.Dispatcher.CheckAccess())
                return window.Dispatcher.InvokeAsync(() => ShowInputAsync(window, title, message, settings)).Task.Unwrap();

            settings = SettingsFor(window, settings);
            string answer = null;
            var host = new DialogWindow(window, title, false);
            var body = host.UseBody();
            body.Children.Add(DialogWindow.MessageText(message));
            var input = new TextBox { Text = settings.DefaultText ?? string.Empty, MinWidth = 280, MaxWidth = 560 };
            body.Children.Add(input);
            var buttons = DialogWindow.ButtonRow(body);
            DialogWindow.AddButton(buttons, settings.AffirmativeButtonText ?? "OK", () =>
            {
                answer = input.Text;
                host.CloseDialog();
            }).IsDefault = true;
            DialogWindow.AddButton(buttons, settings.NegativeButtonText ?? "Cancel", host.CloseDialog).IsCancel = true;
            host.Loaded += (s, e) =>
            {
                input.Focus();
                input.SelectAll();
            };

            var result = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            host.Finished += (s, e) =>
            {
                if (host.Error != null)
                    result.TrySetException(host.Error);
                else
                    result.TrySetResult(answer);
            };
            host.Open(true);
            return result.Task;
        }

        /// <summary>
        /// Shows a non-modal window with the message and a progress bar (busy until the first
        /// SetProgress) and completes, once it is on screen, with the controller that updates and
        /// closes it. With <paramref name="isCancelable"/> it also has a cancel button that closes it.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message,
            bool isCancelable = false, MetroDialogSettings settings = null)
        {
            Check(window);
            if (!window.Dispatcher.CheckAccess())
                return window.Dispatcher.InvokeAsync(() => ShowProgressAsync(window, title, message, isCancelable, settings)).Task.Unwrap();

            settings = SettingsFor(window, settings);
            var host = new DialogWindow(window, title, false);
            var body = host.UseBody();
            body.Children.Add(DialogWindow.MessageText(message));
            var bar = new MetroProgressBar { Minimum = 0, Maximum = 1, Height = 10, MinWidth = 280, IsIndeterminate = true };
            body.Children.Add(bar);
            if (isCancelable)
                DialogWindow.AddButton(DialogWindow.ButtonRow(body), settings.NegativeButtonText ?? "Cancel", host.CloseDialog).IsCancel = true;

            var controller = new ProgressDialogController(host, bar);
            host.Open(false);
            return WhenShown(host.ShownTask, controller);
        }

        private static async Task<T> WhenShown<T>(Task shown, T value)
        {
            await shown;
            return value;
        }

        private static void Check(MetroWindow window)
        {
            if (window == null)
                throw new ArgumentNullException("window");
        }

        private static MetroDialogSettings SettingsFor(MetroWindow window, MetroDialogSettings settings)
        {
            return settings ?? window.MetroDialogOptions ?? new MetroDialogSettings();
        }
    }
}
