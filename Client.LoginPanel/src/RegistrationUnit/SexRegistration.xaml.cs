/*
 * Backs a registration unit for the Sex field of UserSakaiInfoModel using two check boxes. It maps
 * "M" and "F" to those boxes in both directions, and it reports itself valid in every state.
 */
using System.Reflection;
using System.Windows.Controls;
using Model.WebApi;

namespace Client.LoginPanel.RegistrationUnit
{
    /// <summary>
    /// SexRegistration.xaml 的交互逻辑
    /// </summary>
    public partial class SexRegistration : UserControl, IRegistrationUnitBase
    {
        public SexRegistration()
        {
            InitializeComponent();
        }

        public void SetInitialValue(string value)
        {
            // Any value other than "M" or "F", such as an empty string, leaves both boxes
            // unchecked.
            maleCheck.IsChecked = "M" == value;
            femaleCheck.IsChecked = "F" == value;
        }

        public PropertyInfo Property
        {
            get { return typeof (UserSakaiInfoModel).GetProperty("Sex"); }
        }

        public string Value
        {
            // IsChecked is a nullable bool, so only an explicit true gives "M". Unchecked or null
            // gives "F", even when femaleCheck is unchecked too.
            get { return maleCheck.IsChecked == true ? "M" : "F"; }
        }

        public bool IsValid
        {
            get { return true; }
        }
    }
}
