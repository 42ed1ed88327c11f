/*
 * Holds one process-wide mutable string that starts as "0" and is shared by all readers and
 * writers.
 */
namespace Client.Infrastructure
{
    public class SelectItem
    {
        public static string theCurrentItem = "0";
    }
}
