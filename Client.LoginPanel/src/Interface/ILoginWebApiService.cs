/*
 * Asynchronous user operations: fetch the user's info, change the password, register, and update
 * the profile. Each returns a task that ends with the call.
 */
using System.Threading.Tasks;
using Model.WebApi;

namespace Client.LoginPanel.Interface
{
    /// <summary>
    /// 用户信息、修改密码、注册和更新补充信息的 Web API
    /// </summary>
    public interface ILoginWebApiService
    {
        Task<UserCasInfoModel> GetUserInfo();
        Task ModifyPassword(string originalPassword, string newPassword);
        Task Register(UserRegistrationModel registration);
        Task UpdateInformation(UserSakaiInfoModel information);
    }
}
