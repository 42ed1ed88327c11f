// Stand-in for MahApps.Metro.Controls.Dialogs.ProgressDialogController: updates and closes the
// progress window DialogManager.ShowProgressAsync opened. Safe to call from any thread.
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public class ProgressDialogController
    {
        // Typed object so that loading a controller needs no WPF window or control type.
        private readonly object _hostWindow;
        private readonly object _progressBar;
        private volatile bool _isOpen = true;

        internal ProgressDialogController(DialogWindow host, ProgressBar bar)
        {
            _hostWindow = host;
            _progressBar = bar;
            host.Finished += (s, e) => _isOpen = false;
        }

        private DialogWindow _host { get { return (DialogWindow)_hostWindow; } }

        private ProgressBar _bar { get { return (ProgressBar)_progressBar; } }

        /// <summary>True until the progress window has closed.</summary>
        public bool IsOpen
        {
            get { return _isOpen; }
        }

        /// <summary>Shows the bar as busy, with no amount.</summary>
        public void SetIndeterminate()
        {
            OnUi(() => _bar.IsIndeterminate = true);
        }

        /// <summary>Shows <paramref name="value"/> (0 to 1; outside values and NaN are clamped).</summary>
        public void SetProgress(double value)
        {
            if (double.IsNaN(value) || value < 0)
                value = 0;
            if (value > 1)
                value = 1;
            OnUi(() =>
            {
                _bar.IsIndeterminate = false;
                _bar.Value = value;
            });
        }

        /// <summary>Closes the progress window; completes once it has closed (at once if it already has).</summary>
        public Task CloseAsync()
        {
            if (!_host.Dispatcher.CheckAccess())
                return _host.Dispatcher.InvokeAsync(new Func<Task>(CloseAsync)).Task.Unwrap();
            _host.CloseDialog();
            return _host.ClosedTask;
        }

        private void OnUi(Action action)
        {
            if (_host.Dispatcher.CheckAccess())
                action();
            else
                _host.Dispatcher.BeginInvoke(action);
        }
    }
}
