/*
 * Holds the signed-in user's CAS info and token, and derives a role and a welcome line for
 * binding. FillWithModel replaces the model and raises change notifications for Model, UserCasRole
 * and WelcomeString. Those getters compute from the model, so without the notifications bound
 * views would not refresh.
 */
using Model;
using Model.WebApi;

using Microsoft.Practices.Prism.ViewModel;

namespace Client.Infrastructure.ViewModel
{
    public class UserInfoViewModel:NotificationObject
    {
        public string Token { get; set; }

        private UserCasInfoModel _model;

        public UserCasInfoModel Model
        {
            get
            {
                return this._model;
            }
            private set
            {
                this._model = value;
            }
        }

        public string UserName
        {
            get
            {
                return this.Model.UserName;
            }
        }


        /// <summary>
        /// A null model yields visitor. Otherwise CasRoleId is parsed case-insensitively. If
        /// parsing fails, role keeps the enum's default value and that value is returned.
        /// </summary>
        public UserCasRoleEnum UserCasRole
        {
            get
            {
                if(this.Model==null)
                {
                    return UserCasRoleEnum.visitor;
                }
                UserCasRoleEnum role;
                if (System.Enum.TryParse(this.Model.CasRoleId
                    , true, out role))
                {
                    return role;
                }
                return role;
            }
        }

        public string WelcomeString
        {
            get
            {
                return GetWelcomString();
            }
        }

        /// <summary>
        /// Appends the real name to the greeting, then adds a student or teacher suffix; other
        /// roles get no suffix. Model must be set.
        /// </summary>
        private string GetWelcomString()
        {
            string welcome = "您好，";
            welcome += this.Model.RealName;

            if(UserCasRole== UserCasRoleEnum.student)
            {
                welcome += "同学";
            }
            if (UserCasRole == UserCasRoleEnum.teacher)
            {
                welcome += "教师";
            }

            return welcome;
        }

        public void FillWithModel(UserCasInfoModel model)
        {
            this.Model = model;
            this.RaisePropertyChanged(() => this.Model);
            this.RaisePropertyChanged(() => this.UserCasRole);
            this.RaisePropertyChanged(() => this.WelcomeString);
        }
    }
}
