// Stand-in for MahApps.Metro's dialog host (MahApps draws dialogs inside the MetroWindow; the
// stand-in shows each one as its own window owned by the MetroWindow, so hiding one dialog never
// takes another one with it). Internal: DialogManager builds every dialog on it.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MahApps.Metro.Controls.Dialogs
{
    internal sealed class DialogWindow : Window
    {
        private readonly TaskCompletionSource<object> _shown =
            new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        private readonly TaskCompletionSource<object> _closed =
            new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
        private bool _opening;      // Open was called
        private bool _started;      // Show/ShowDialog was called
        private bool _cancelled;    // closed before it was shown
        private bool _finished;

        internal DialogWindow(MetroWindow metroWindow, string title, bool resizable)
        {
            Title = title ?? string.Empty;
            ShowInTaskbar = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = resizable ? ResizeMode.CanResize : ResizeMode.NoResize;
            MinWidth = 320;
            MaxWidth = Math.Max(480, SystemParameters.WorkArea.Width - 80);
            MaxHeight = Math.Max(320, SystemParameters.WorkArea.Height - 80);
            ThemeManager.Follow(this, BackgroundProperty, ThemeManager.WhiteBrushKey, Brushes.White);
            ThemeManager.Follow(this, ForegroundProperty, ThemeManager.BlackBrushKey, Brushes.Black);

            if (metroWindow.HasBeenShown)
            {
                Owner = metroWindow;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            Loaded += (s, e) => _shown.TrySetResult(null);
            Closed += (s, e) => Finish(null);
        }

        /// <summary>Raised once, when the window has closed or was dropped before it was shown.</summary>
        internal event EventHandler Finished;

        /// <summary>Completes when the window is loaded (or closed before that).</summary>
        internal Task ShownTask
        {
            get { return _shown.Task; }
        }

        /// <summary>Completes when the window has closed.</summary>
        internal Task ClosedTask
        {
            get { return _closed.Task; }
        }

        /// <summary>Set when showing the window failed.</summary>
        internal Exception Error { get; private set; }

        /// <summary>
        /// Shows the window from the dispatcher queue, so the caller carries on (modal: the
        /// window's own message loop runs the awaiting code).
        /// </summary>
        internal void Open(bool modal)
        {
            if (_opening)
                return;
            _opening = true;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_cancelled || _finished)
                    return;
                _started = true;
                try
                {
                    if (modal)
                        ShowDialog();
                    else
                        Show();
                }
                catch (Exception ex) when (!_shown.Task.IsCompleted)
                {
                    Error = ex;
                    _shown.TrySetException(ex);
                    Finish(ex);
                }
            }));
        }

        /// <summary>Closes the window, or drops it if it has not been shown yet.</summary>
        internal void CloseDialog()
        {
            if (_finished)
                return;
            if (!_started)
            {
                _cancelled = true;
                Finish(null);
                return;
            }
            Close();
        }

        private void Finish(Exception error)
        {
            if (_finished)
                return;
            _finished = true;
            _shown.TrySetResult(null);
            var handler = Finished;
            if (handler != null)
                handler(this, EventArgs.Empty);
            _closed.TrySetResult(null);
        }

        #region building blocks for the dialogs built in code

        /// <summary>A vertical panel with margins, as the window's content.</summary>
        internal StackPanel UseBody()
        {
            var body = new StackPanel { Margin = new Thickness(20, 16, 20, 16) };
            Content = body;
            return body;
        }

        internal static TextBlock MessageText(string message)
        {
            return new TextBlock
            {
                Text = message ?? string.Empty,
                TextWrapping = TextWrapping.Wrap,
                MaxWidth = 560,
                Margin = new Thickness(0, 0, 0, 12)
            };
        }

        internal static StackPanel ButtonRow(Panel body)
        {
            var row = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 8, 0, 0)
            };
            body.Children.Add(row);
            return row;
        }

        internal static Button AddButton(Panel row, string text, Action click)
        {
            var button = new Button
            {
                Content = text,
                MinWidth = 80,
                Padding = new Thickness(12, 3, 12, 3),
                Margin = new Thickness(8, 0, 0, 0)
            };
            button.Click += (s, e) => click();
            row.Children.Add(button);
            return button;
        }

        #endregion
    }
}
