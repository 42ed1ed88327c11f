// Stand-in for AutoUpdate.exe, the outside updater that MoocShell.ExcuteAutoUpdate starts beside
// Client.MoocApp.exe. The real one checks for and installs a newer client; this one finds no update
// and exits.
namespace AutoUpdate
{
    public static class Program
    {
        public static void Main()
        {
        }
    }
}
