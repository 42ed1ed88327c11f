using System;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ViewModel.Folder;

namespace Client.Infrastructure.Extensions
{
    /// <summary>
    /// Extensions
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Standard form of TimeSpan 
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        public static string ToStandardTimeSpan(this TimeSpan time)
        {
            // Drops the days part, so 1 day 2:03:04 formats as 02:03:04.
            var timeSpan = new TimeSpan(time.Hours, time.Minutes, time.Seconds);
            return timeSpan.ToString();
        }
    }
}
