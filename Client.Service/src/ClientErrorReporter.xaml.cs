/*
 * Shows an error message in a view: Report plays the ErrorFadeStoryboard animation and puts the
 * same text into both the text and the tooltip of ErrorMessage. The work is posted as a task on
 * the TaskUtility.Uits scheduler, so Report returns before the text changes.
 */
namespace Client.Service
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    using Client.Infrastructure.Utilities;

    public partial class ClientErrorReporter
    {
        private const TaskCreationOptions TaskCreation = TaskCreationOptions.None;

        private readonly Storyboard _storyBoard;

        private readonly CancellationToken _cancellation = CancellationToken.None;

        public ClientErrorReporter()
        {
            InitializeComponent();
            _storyBoard = FindResource("ErrorFadeStoryboard") as Storyboard;
        }

        /// <summary>
        /// Wraps the current short time in parentheses and appends a newline, so "Disk full" at
        /// 9:05 gives "(9:05)Disk full\n". The time pattern comes from the current culture.
        /// </summary>
        public static string FormatString(string content)
        {
            return "(" + DateTime.Now.ToShortTimeString() + ")" + content + "\n";
        }

        public void Report(string content)
        {
            Task.Factory.StartNew(
                () =>
                    {
                        _storyBoard.Begin();
                        ErrorMessage.ToolTip = content;
                        ErrorMessage.Text = content; 
                },
                _cancellation, TaskCreationOptions.None, TaskUtility.Uits);
        }

        public void ReportError(string errorMessage)
        {
            this.Report(errorMessage);
        }
    }
}
