/*
 * Starts the Mooc client. It installs an HTTPS certificate check, lets the user keep or replace a
 * copy that is already running, loads configuration from the first command-line argument, then
 * runs MoocBootStrapper with the first two arguments as mode and client version. The
 * single-instance check comes before any configuration is loaded, so a cancelled start does no
 * setup work.
 */
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Threading;
using Client.Infrastructure;
using Client.Infrastructure.Configurations;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using Client.MoocApp.Properties;
using MahApps.Metro.Controls;
using Client.Service;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;
using Unity;
using PublishLogger;

namespace Client.MoocApp
{
    public partial class App
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Installed first, so every ServicePointManager-based request made later by the
            // bootstrapper or its modules goes through this check.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ServerCertificateValidationCallback);
            base.OnStartup(e);

            if (IsAppAlreadyRunning())
            {
                return;
            }

            // The first argument serves twice, as the configuration key here and as the
            // bootstrapper's Mode; the second argument becomes ClientVersion.
            AppConfigurationManager.InitAppConfiguration(e.Args[0]);
            AppConfigurationManager.App = AppEnum.Mooc;

            MoocBootStrapper bs = new MoocBootStrapper { Mode = e.Args[0], ClientVersion = e.Args[1] };

            try
            {
                // Startup failures, including those rethrown by ConfigureServiceLocator, are
                // logged and not rethrown; the user is told and the application ends, since no
                // window is left to close.
                bs.Run();
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.StackTrace);
                LogCls.WriteLog(LogCls.LogPath, "<App.OnStartup>__________" + ex.Message.ToString());
                System.Windows.MessageBox.Show("程序启动失败：" + ex.Message, "提示", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                Shutdown();
            }
        }

        /// <summary>
        /// Only the combined sslPolicyErrors flags are checked, and sender and chain are ignored. A
        /// certificate passes only when the platform reported no policy error; returning false
        /// makes the request fail.
        /// </summary>
        private bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// True when another copy is running and the user chose to keep it, so this start stops.
        /// </summary>
        private static bool IsAppAlreadyRunning()
        {
            var currentProcess = Process.GetCurrentProcess();

            // Processes are matched by name only, so any process with this executable name counts,
            // and the current one is told apart by Id.
            var processes = Process.GetProcessesByName(currentProcess.ProcessName);
            if (processes.Any(p => p.Id != currentProcess.Id))
            {
                var message =
                    @"之前已经运行了一个云课堂程序, 开启新的云课堂程序会使得已经运行的云课堂程序关闭，之前尚未提交的学习记录可能会丢失，您确定要这样做吗？";
                var result = System.Windows.MessageBox.Show(message, "提示", System.Windows.MessageBoxButton.OKCancel,
                    System.Windows.MessageBoxImage.Warning);
                if (result == System.Windows.MessageBoxResult.Cancel)
                {
                    // Shutdown does not stop the current method, so the true result is still
                    // needed to make OnStartup return before configuration is loaded.
                    System.Windows.Application.Current.Shutdown();
                    return true;
                }
                var previousProcesses =
                    processes.Where(p => p.Id != currentProcess.Id);
                foreach (var p in previousProcesses)
                {
                    try
                    {
                        // Kill can throw, for example when the process has already exited or
                        // access is denied. Each failure is logged and the loop goes on, so
                        // startup continues even if an old copy survives.
                        p.Kill();
                    }
                    catch (System.Exception ex)
                    {
                        LogCls.WriteLog(LogCls.LogPath, "<App.IsAppAlreadyRunning>__________" + ex.Message.ToString());
                    }
                }
            }
            // Also reached when no other copy exists.
            return false;
        }
    }
}
