/*
 * Shows the user-info fields the selected reign asks for, pre-filled from the current user, and
 * sends the edited values back to the web API. OnLoaded builds one registration unit per field. It
 * keeps those whose property name the reign lists and seeds each one from the user's additional
 * info. A caller then passes the shown items to FillModelWithListItems, which copies each unit's
 * value into a fresh Model. OnMessageBoxOk sends that Model, so the fill has to happen before OK
 * is handled.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using Client.LoginPanel.Interface;
using Client.LoginPanel.RegistrationUnit;
using Microsoft.Practices.Prism.Commands;
using MahApps.Metro.Controls;
using Model.WebApi;
using PublishLogger;

namespace Client.LoginPanel
{
    public class UserInfoSubmitionMessageBoxViewModel : DialogViewModelBase
    {
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IMetroMessageBoxService _metroMessageBoxService;
        private readonly ILoginWebApiService _loginWebApiService;

        public List<IRegistrationUnitBase> SubmitableUnits { get; set; }
        public ObservableCollection<IRegistrationUnitBase> ShouldSubmitUnits { get; set; }

        public UserSakaiInfoModel Model { get; set; }
        private ReignModel Reign { get; set; }

        public object OnLoadedCommand { get; set; }

        public UserInfoSubmitionMessageBoxViewModel(
            ILoginBusinessService loginBusinessService, 
            IMetroMessageBoxService metroMessageBoxService, ILoginWebApiService loginWebApiService)
        {
            _loginBusinessService = loginBusinessService;
            _metroMessageBoxService = metroMessageBoxService;
            _loginWebApiService = loginWebApiService;

            OnLoadedCommand = new DelegateCommand(OnLoaded);
        }

        private void OnLoaded()
        {
            // Fresh unit instances are built on every load, so a value typed during an earlier
            // showing is not carried over.
            SubmitableUnits = new List<IRegistrationUnitBase>
                                  {
                                      new EmailRegistration(), 
                                      new InstitutionRegistration(),
                                      new InterestedCoursesRegistration(),
                                      new OccupationRegistration(),
                                      new PhoneRegistration(),
                                      new PositionRegistration(),
                                      new QqRegistration(),
                                      new SexRegistration(),
                                  };

            // A unit is kept only when its Property.Name appears in the selected reign's
            // UserSubmitProperties, and the kept units stay in the order of the list above. A unit
            // whose name is not listed is neither shown nor submitted.
            var range = from unit in SubmitableUnits
                        where _loginBusinessService.SelectedReign.Model.UserSubmitProperties.Contains(unit.Property.Name)
                        select unit;

            ShouldSubmitUnits = new ObservableCollection<IRegistrationUnitBase>(range);

            object value;
            foreach (var unit in ShouldSubmitUnits)
            {
                // Reads the same-named property from the current user's additional info. When that
                // value is null, SetInitialValue is skipped and the unit keeps its own default
                // instead of receiving an empty string.
                value = unit.Property.GetValue(_loginBusinessService.CurrentUser.Model.UserAddionalInfo, null);

                if (value != null)
                {
                    unit.SetInitialValue(value.ToString());
                }
            }
        }

        public override async void OnMessageBoxOk()
        {
            // The dialog is hidden before the request and outside the try, so the catch covers
            // only the update and the success hint.
            await HideDialog();

            try
            {
                await _loginWebApiService.UpdateInformation(Model);
                await _metroMessageBoxService.ShowHint("更新成功，请重新登录");
            }
            catch (System.Exception ex)
            {
                // This hint is not awaited, so the log write runs without waiting for it to close.
                _metroMessageBoxService.ShowHint("更新失败了");

                LogCls.WriteLog(LogCls.LogPath, "Client.LoginPanel.UserInfoSubmitionMessageBoxViewModel.OnMessageBoxOk__________" + ex.Message);
            }
        }

        public void SetReign(ReignModel reign)
        {
            Reign = reign;
        }

        public void FillModelWithListItems(ItemCollection items)
        {
            // A new Model is made on every call. If an item is invalid, the exception leaves this
            // Model holding only the values of the items before it.
            Model = new UserSakaiInfoModel();

            foreach (IRegistrationUnitBase unit in items)
            {
                if (unit.IsValid)
                {
                    unit.Property.SetValue(Model, unit.Value, null);
                }
                else
                {
                    throw new System.Exception("item invalid");
                }
            }
        }
    }
}
