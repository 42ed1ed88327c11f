/*
 * Starts external programs for the client: a web address in a browser and a chat session through a
 * custom URI scheme. Both methods catch their own failures and log them with LogCls; a browser
 * failure after the fallback also goes to the exception collecting service, and a chat launch
 * failure is reported to the user through the reporting service.
 */
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Practices.Prism.Regions;
using Model.WebApi;
using System;
using System.Diagnostics;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions.Behaviors;
using PublishLogger;


namespace Client.Service
{
    /// <summary>
    /// 游览器
    /// </summary>
    public class OuterBrowserUtility : IOuterBrowserUtility
    {
        private readonly IExceptionCollectingService _exceptionCollectingService;

        public OuterBrowserUtility(IExceptionCollectingService exceptionCollectingService)
        {
            _exceptionCollectingService = exceptionCollectingService;
        } 
        /// <summary>
        /// 游览器打开链接
        /// </summary>
        /// <param name="url">链接地址</param>
        public void GotoPage(string url)
        {
            try
            {
                // The URL itself is the start target; if starting it throws, the catch block
                // retries with IExplore.exe and passes the URL as its argument.
                Process.Start(new ProcessStartInfo(url));
            }
            catch (Exception e)
            {
                LogCls.WriteLog(LogCls.LogPath, "<OuterBrowserUtility.GotoPage-01>__________" + e.Message.ToString());
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo("IExplore.exe")
                    {
                        WindowStyle = ProcessWindowStyle.Normal,
                        Arguments = url
                    };
                    Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    LogCls.WriteLog(LogCls.LogPath, "<OuterBrowserUtility.GotoPage-02>__________" + ex.Message.ToString());
                    // Reached only when both the direct start and the fallback have failed.
                    _exceptionCollectingService.Collect(ex);
                }
            }
           


        }
        /// <summary>
        /// 本机串起QQ消息对话
        /// </summary>
        /// <param name="qq"></param>
        public async void LuanchQqSession(string qq)
        {           
            // The try also covers awaiting the confirmation dialog, so failures there are logged
            // and reported instead of escaping this async void method.
            try
            {
                var result =
                    await
                        ((MetroWindow)Application.Current.MainWindow).ShowMessageAsync("Sorry", "他/她可能现在很忙，您确定要用QQ联系他一下？请确定本机装了QQ",
                            MessageDialogStyle.AffirmativeAndNegative);
                if (result==MessageDialogResult.Affirmative)
                {
                    // A null id becomes empty and escaping keeps the id inside the Uin parameter:
                    // for example 123&x=y becomes 123%26x%3Dy rather than adding a parameter x.
                    Process p = new Process
                    {
                        StartInfo =
                        {
                            FileName = String.Format("tencent://Message/?Uin={0}&websiteName=q-zone.qq.com&Menu=yes", Uri.EscapeDataString(qq ?? string.Empty))
                        }
                    };
                    p.Start();
                }           
            }
            catch (Exception e)
            {
                
                LogCls.WriteLog(LogCls.LogPath, "<OuterBrowserUtility.LuanchQqSession-02>__________" + e.Message.ToString());
                ServiceLocator.Current.GetInstance<IClientReportingService>().ReportError("开启QQ会话失败了");
            }
          
            
            



        }


    }
}
