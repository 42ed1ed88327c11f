/*
 * Starts the cloud disk client. It sets a process-wide certificate check and ends any other
 * running process with the same name. It then loads configuration from the first command-line
 * argument and runs the bootstrapper with the mode and version taken from the first two arguments.
 * A bootstrapper failure is shown to the user and shuts the application down.
 */
using System.Windows;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Client.Infrastructure.Configurations;
using PublishLogger;
using System;

namespace Client.CloudDiskApp
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            // Set before base.OnStartup and the bootstrapper, so every connection made through
            // ServicePointManager afterwards uses this check.
            ServicePointManager.ServerCertificateValidationCallback = ServerCertificateValidationCallback;
            base.OnStartup(e);
            // This call runs outside the try below, so a Kill failure rethrown inside it
            // propagates out of OnStartup.
            IsAppAlreadyRunning();
            // At least two arguments are required; with fewer, indexing throws here or just below,
            // before the try is reached.
            AppConfigurationManager.InitAppConfiguration(e.Args[0]);
            AppConfigurationManager.App = AppEnum.CloudDisk;
            var cloudDiskBootStrapper = new CloudDiskBootStrapper()
            {
                Mode = e.Args[0],
                ClientVersion = e.Args[1],
            };

            try
            {
                // Bootstrapper exceptions, including the one rethrown from
                // ConfigureServiceLocator, are logged here and not rethrown; the user is told and
                // the application ends, since no window is left to close.
                cloudDiskBootStrapper.Run(runWithDefaultConfiguration: true);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.StackTrace);
                LogCls.WriteLog(LogCls.LogPath, "<App.OnStartup>__________" + exception.Message.ToString());
                MessageBox.Show("程序启动失败：" + exception.Message, "提示", MessageBoxButton.OK, MessageBoxImage.Error);
                Shutdown();
            }
        }

        private bool ServerCertificateValidationCallback(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a server certificate only when SslPolicyErrors reports no problem at all.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private static void IsAppAlreadyRunning()
        {
            var currentProcess = Process.GetCurrentProcess();
            var runingProcess = Process.GetProcessesByName(currentProcess.ProcessName);
            // Processes are matched by name only, so any other process with the same name is also
            // killed.
            if (runingProcess.Any(p => p.Id != currentProcess.Id))
            {
                MessageBox.Show("之前已经运行了一个程序实例,已经运行的应用程序实例将会关闭", "提示", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                foreach (var process in runingProcess.Where(p => p.Id != currentProcess.Id))
                {
                    try
                    {
                        process.Kill();
                    }
                    catch (Exception e)
                    {
                        LogCls.WriteLog(LogCls.LogPath, "<App.IsAppAlreadyRunning>__________" + e.Message.ToString());
                        throw;
                    }
                }
            }
        }
    }
}
