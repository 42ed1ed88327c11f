/*
 * Captures a scheduler bound to the UI thread and silences unobserved task exceptions; TaskExt has
 * to run once on the UI thread, because FromCurrentSynchronizationContext throws when there is no
 * current context, and Uits stays null until it has run.
 */
using System.Threading.Tasks;

namespace Client.Infrastructure.Utilities
{
    public class TaskUtility
    {
        /// <summary>
        /// Ui 线程调度器
        /// </summary>
        public static TaskScheduler Uits { get; set; }

        public static void TaskExt()
        {
            TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
            Uits = TaskScheduler.FromCurrentSynchronizationContext();
        }

        static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            // Marking the exception observed stops the runtime's unobserved-exception policy from
            // escalating it; the exception itself is dropped without being logged.
            e.SetObserved();
        }

        /// <summary>
        /// 假的方法,PCL环境需要
        /// </summary>
        public static int Placeholder()
        {
            return 1;
        }
    }
}
