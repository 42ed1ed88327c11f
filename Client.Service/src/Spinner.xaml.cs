using Client.Infrastructure.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace Client.Service
{
    /// <summary>
    /// Spinner.xaml 的交互逻辑
    /// </summary>
    public partial class Spinner : UserControl
    {
        /// <summary>
        /// Holds the tasks still being tracked. It is emptied only when all of them have finished.
        /// </summary>
        private List<Task> Tasks { get; set; }

        public Spinner()
        {
            InitializeComponent();
            Tasks=new List<Task>();
        }

        public void SetFree()
        {
            Progress.IsIndeterminate = false;
        }

        public void SetBusy()
        {
            Progress.IsIndeterminate = true;
        }

        public void SetBusy(Task task)
        {
            
            // Only the first tracked task starts the animation, so overlapping calls do not
            // restart it.
            if (Tasks.Count == 0)
            {
                SetBusy(); 
            }
            Tasks.Add(task);
            // Each call adds a continuation over all tasks tracked so far. The indicator stops
            // only when a group completes with no later task still running. The continuation runs
            // on TaskUtility.Uits, which the progress bar may need since it is a UI element.
            Task.Factory.ContinueWhenAll(
                Tasks.ToArray(),
                tasks =>
                {
                    if (Tasks.Any(t => !t.IsCompleted)) return;
                    Tasks.Clear();
                    SetFree(); 
                }
                , CancellationToken.None, TaskContinuationOptions.None, TaskUtility.Uits);
        }
    }
}
