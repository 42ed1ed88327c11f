using System;
using System.Linq;
using System.Threading.Tasks;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.LoginPanel;
using Client.LoginPanel.Interface;
using Client.LoginPanel.Service;
using Client.Service;
using Client.Tests.Harness;
using Model;
using Model.WebApi;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// J4 choose a teaching domain, J5 log in, J6 change password, J7 register, J8 profile.
    /// </summary>
    [Collection(StandInServer.Collection)]
    public class LoginJobsTests
    {
        [Fact]
        public async Task LogIn_SetsTheCurrentUserFromTheServer_AndConnectsTheHub()
        {
            var host = new ClientHost();
            var loginBusiness = host.Resolve<ILoginBusinessService>();
            var loggedIn = false;
            // The handler is attached before LogIn, because the event is raised during the login
            // and would otherwise be missed.
            loginBusiness.NewUserLogIn += (s, e) => loggedIn = true;

            var loginPanel = await host.LogIn("teacher1", "123456");

            Assert.True(loggedIn);
            Assert.Equal("teacher1", loginPanel.ClientUser.UserName);
            Assert.Equal(UserCasRoleEnum.teacher, loginPanel.ClientUser.UserCasRole);
            Assert.Contains("5", loginBusiness.CurrentUser.Model.DomainParts);
            Assert.True(loginPanel.AutoLoginVisibility);
            // GetMoocHubProxy is reached through the concrete ClientTokenService, so the interface
            // is cast to it.
            var hub = ((ClientTokenService)host.Resolve<IClientTokenService>()).GetMoocHubProxy();
            // A connected hub passes the call to the server, which answers that the method is unknown.
            var error = await Assert.ThrowsAnyAsync<Exception>(() => hub.Invoke("NoSuchMethod"));
            Assert.Contains("NoSuchMethod", error.Message);
        }

        [Fact]
        public async Task LogIn_WithAWrongPasswordOrNoPassword_IsRefusedWithAMessage()
        {
            var host = new ClientHost();
            // The panel is driven directly here, so the server check and the configuration load
            // are done first by hand.
            await host.Resolve<IClientTokenService>().WebApiServiceWorkingCheck();
            host.Resolve<IClientUserNameTokenLoader>().InitAppConfiguration();
            var loginPanel = host.Resolve<LoginPanelViewModel>();
            loginPanel.PanelUserName = "teacher1";
            loginPanel.PanelPassword = "wrong";

            Assert.False(await loginPanel.TryLogin());

            Assert.Null(loginPanel.ClientUser);
            // The short delay gives the failure message time to be recorded after TryLogin has
            // returned false. It is matched only by its opening words.
            await Task.Delay(100);
            Assert.Contains(host.MessageBox.Shown, m => m.StartsWith("登录失败"));
        }

        [Fact]
        public async Task ChangedPassword_IsTheOneTheNextLoginNeeds()
        {
            var host = new ClientHost();
            await host.LogIn("student2", "123456");

            await host.Resolve<ILoginWebApiService>().ModifyPassword("123456", "abc_12345");

            // Each attempt uses a new ClientHost so it cannot reuse the first host's session. With
            // the old password, LogIn throws InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => new ClientHost().LogIn("student2", "123456"));
            await new ClientHost().LogIn("student2", "abc_12345");
            // Restores the original password so other tests that log in as student2 with 123456
            // keep working.
            await host.Resolve<ILoginWebApiService>().ModifyPassword("abc_12345", "123456");
        }

        [Fact]
        public async Task RegisteredUser_CanLogIn_AndATakenNameIsRefused()
        {
            var host = new ClientHost();
            await host.Resolve<IClientTokenService>().WebApiServiceWorkingCheck();
            // Takes 8 hex characters of a dashless GUID, so every run registers a name the server
            // has not seen.
            var userName = "learner" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.edu";
            // The registration model comes from the dialog's view model, as the register dialog
            // would fill it.
            var registration = host.Resolve<UserRegisterationMessageBoxViewModel>().Model;
            registration.UserName = userName;
            registration.RealName = "新同学";
            registration.Password = "secret1";

            await host.Resolve<ILoginWebApiService>().Register(registration);

            var loginPanel = await new ClientHost().LogIn(userName, "secret1");
            Assert.Equal("新同学", loginPanel.ClientUser.Model.RealName);
            // Sending the same registration a second time must fail with UserExistedException,
            // since the name is now taken.
            await Assert.ThrowsAsync<LoginWebApiService.UserExistedException>(() => host.Resolve<ILoginWebApiService>().Register(registration));
        }

        [Fact]
        public async Task SubmittedProfile_IsReadBackInTheUserInfo_WithTheFieldsItLeavesOut()
        {
            var host = new ClientHost();
            await host.LogIn("student1", "123456");
            // As the submission dialog sends it: only the fields the domain asks for.
            var info = new UserSakaiInfoModel();
            info.Phone = "13912345678";
            info.Qq = "123456789";

            await host.Resolve<ILoginWebApiService>().UpdateInformation(info);

            var readBack = await host.Resolve<ILoginWebApiService>().GetUserInfo();
            Assert.Equal("13912345678", readBack.UserAddionalInfo.Phone);
            Assert.Equal("123456789", readBack.UserAddionalInfo.Qq);
            // Institution was not in the submission, so this value is the one the server already
            // stored for student1 and kept.
            Assert.Equal("计算机学院", readBack.UserAddionalInfo.Institution);
        }

        [Fact]
        public void Domains_AreListed_AndChoosingOneSelectsItForTheLogin()
        {
            var host = new ClientHost();
            var loginPanel = host.Resolve<LoginPanelViewModel>();

            // The test is synchronous, so the seven domains must be in Reigns as soon as Execute
            // returns.
            loginPanel.OnLoadedCommand.Execute();
            var reign = loginPanel.Reigns.Single(r => r.Model.ReignId == "5");
            reign.SetCurrentReignCommand.Execute();

            Assert.Equal(7, loginPanel.Reigns.Count);
            Assert.Same(reign, host.Resolve<ILoginBusinessService>().SelectedReign);
            Assert.True(loginPanel.LoginSideVisiblity);
            // The chosen domain's id also lands in the static SelectItem.theCurrentItem, which
            // outlives the host.
            Assert.Equal("5", SelectItem.theCurrentItem);
        }

        [Fact]
        public async Task RememberedLogin_IsReadBack_AndSignsInWithTheSavedTokenAtStart()
        {
            var host = new ClientHost();
            var loginPanel = await host.LogIn("teacher1", "123456");
            // The token is read by reflection from the service's runtime type.
            var token = host.Resolve<IClientTokenService>().GetType().GetProperty("Token").GetValue(host.Resolve<IClientTokenService>());
            host.Resolve<IClientUserNameTokenLoader>().SaveClientInfo(true, "teacher1|123456|IDPSW|", (string)token);

            var next = new ClientHost();
            var loader = next.Resolve<IClientUserNameTokenLoader>();
            loader.InitAppConfiguration();
            // The welcome window's loaded command starts the sign-in with the saved token, and it
            // finishes in the background.
            next.Resolve<WelcomeWindowViewModel>().LoadedCommand.Execute();
            var business = next.Resolve<ILoginBusinessService>();
            // Polls up to 100 times at 50 ms, about 5 s, until a current user appears.
            for (var i = 0; i < 100 && business.CurrentUser == null; i++)
            {
                await Task.Delay(50);
            }

            Assert.True(loader.IsRememberLoginInfo);
            Assert.Equal(token, loader.Token);
            Assert.Equal("teacher1", ((ClientUserNameTokenLoader)loader).UserName);
            Assert.Equal("teacher1|123456|IDPSW|", System.Windows.Clipboard.GetText());
            Assert.Equal("teacher1", business.CurrentUser.UserName);
            // Clears the remembered login so later hosts do not sign in automatically.
            loader.SaveClientInfo(false, "", "");
        }
    }
}
