namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 用外部浏览器打开网页或 QQ 会话
    /// </summary>
    public interface IOuterBrowserUtility
    {
        void GotoPage(string url);
        void LuanchQqSession(string qq);
    }
}
