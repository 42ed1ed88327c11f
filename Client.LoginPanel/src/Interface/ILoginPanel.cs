namespace Client.LoginPanel.Interface
{
    /// <summary>
    /// 登录面板视图，按 IClientConfigurationContainer.LoginPanelName 选用
    /// </summary>
    public interface ILoginPanel
    {
    }
}
