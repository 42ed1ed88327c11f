// Stands in for Prism 4: Microsoft.Practices.Prism.Logging (ILoggerFacade, Category, Priority, the default logger).
using System;

namespace Microsoft.Practices.Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception
    }

    public enum Priority
    {
        Low,
        High
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }

    /// <summary>The bootstrapper's logger: one line a message on the standard output.</summary>
    internal sealed class TextLogger : ILoggerFacade
    {
        public void Log(string message, Category category, Priority priority)
        {
            Console.Out.WriteLine("{0:yyyy-MM-dd HH:mm:ss} {1} ({2}): {3}", DateTime.Now, category, priority, message);
        }
    }
}
