namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 记住的用户名和令牌
    /// </summary>
    public interface IClientUserNameTokenLoader
    {
        void InitAppConfiguration();
        bool IsRememberLoginInfo { get; set; }
        string Token { get; }
        void SaveClientInfo(bool isremember, string username, string token);
    }
}
