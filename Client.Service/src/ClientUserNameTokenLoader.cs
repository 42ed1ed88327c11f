/*
 * Loads and saves the remembered login in the executable's configuration file.
 * InitAppConfiguration opens the file, reads UserConfigurationSection and decodes the cached user
 * name and token through Unprotect. SaveClientInfo encodes new values through Protect and writes
 * them back into the same opened configuration. InitAppConfiguration must run first, because
 * SaveClientInfo uses the configuration and section it loads.
 */
namespace Client.Service
{
    using System;
    using System.Configuration;
    using System.Windows;
    using Client.Infrastructure.Configurations;
    using Client.Infrastructure.ServiceInterface;
    using Microsoft.Practices.Prism.Logging;
    using Model;

    public class ClientUserNameTokenLoader : IClientUserNameTokenLoader
    {
        #region Constructors and Destructors

        public void InitAppConfiguration()
        {
            try
            {
                _config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                this.UserConfigurationSection = _config.GetSection("UserConfigurationSection") as UserConfigurationSection;

                // A missing section becomes an exception, so the catch below logs it. The
                // properties then keep their default values.
                if (UserConfigurationSection == null)
                {
                    throw new Exception("No UserConfigurationSection Founded");
                }

                this.IsRememberLoginInfo = UserConfigurationSection.SaveStatus;
                this.UserName = this.Unprotect(UserConfigurationSection.CatchedUserName);

                // IDPSW
                if (UserName.Contains("|IDPSW|"))
                {
                    string _idpsw = UserName;
                    string[] _uidAndpsw = UserName.Split('|');
                    UserName = _uidAndpsw[0];
                    Clipboard.SetText(_idpsw);
                }

                this.Token = this.Unprotect(UserConfigurationSection.CatchedToken);
            }
            catch (Exception e)
            {
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<ClientUserNameTokenLoader.InitAppConfiguration>__________" + e.Message.ToString());
                Console.WriteLine(e.ToString(), Category.Exception, Priority.High);
            }
        }

        #endregion

        #region Properties

        public bool IsRememberLoginInfo { get; set; }

        public string UserName { get; set; }

        public string Token { get; set; }

        private UserConfigurationSection UserConfigurationSection { get; set; }

        #endregion

        #region Implemented Interfaces

        #region IAppConfigurationManager

        /// <summary>  
        /// 把用户名保存到配置文件中。  
        ///   
        /// </summary>  
        /// <param name="username"></param>  
        /// <param name="token"></param>  
        public void SaveClientInfo(bool isremember, string username, string token)
        {
            this.IsRememberLoginInfo = isremember;
            this.UserName = username;
            this.Token = token;

            // When remembering is off, an encoded empty name is stored in its place. The token is
            // saved either way.
            if (isremember)
            {
                UserConfigurationSection.CatchedUserName = Protect(username);
            }
            else
            {
                UserConfigurationSection.CatchedUserName = Protect("");
            }

            UserConfigurationSection.CatchedToken = Protect(token);
            UserConfigurationSection.SaveStatus = this.IsRememberLoginInfo;
            // Full writes every property of the section to the file, not only the changed ones.
            _config.Save(ConfigurationSaveMode.Full);
        }

        public string Protect(string token)
        {
            return Base64Utility.GetBase64String(token);
        }

        public string Unprotect(string token)
        {
            return Base64Utility.FromBase64String(token);
        }

        #endregion

        #endregion
        /// <summary>
        /// Set by InitAppConfiguration and kept so that SaveClientInfo saves to the same opened
        /// file.
        /// </summary>
        private Configuration _config;
    }
}
