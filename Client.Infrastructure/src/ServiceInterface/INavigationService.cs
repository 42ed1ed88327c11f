namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 在登录、课堂中心和课堂主页之间切换
    /// </summary>
    public interface INavigationService
    {
        void GoToLoginWindow();
        void GoToCourseCenter();
        void GoToCourseMainPage();
    }
}
