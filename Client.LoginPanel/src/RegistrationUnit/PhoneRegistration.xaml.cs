/*
 * Backs a text-box registration unit for the Phone field of UserSakaiInfoModel. SetInitialValue
 * and Value write and read the box text directly.
 */
using System.Windows.Controls;
using Model.WebApi;
using System.Reflection;

namespace Client.LoginPanel.RegistrationUnit
{
    /// <summary>
    /// PhoneRegistration.xaml 的交互逻辑
    /// </summary>
    public partial class PhoneRegistration : UserControl ,IRegistrationUnitBase
    {
        public PhoneRegistration()
        {
            InitializeComponent();
        }

        public void SetInitialValue(string value)
        {
            ValueTextBox.Text = value;
        }

        public PropertyInfo Property
        {
            get { return typeof (UserSakaiInfoModel).GetProperty("Phone"); }
        }

        public string Value
        {
            get { return ValueTextBox.Text; }
        }

        public bool IsValid
        {
            // Only emptiness is checked, so any characters pass, whether or not they are digits,
            // such as "abc".
            get { return !string.IsNullOrEmpty(ValueTextBox.Text); }
        }
    }
}
