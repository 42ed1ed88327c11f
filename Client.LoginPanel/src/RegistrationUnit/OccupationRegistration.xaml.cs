/*
 * Backs a text-box registration unit for the Occupation field of UserSakaiInfoModel. Its text is
 * set by SetInitialValue, returned as is by Value, and checked by IsValid. Property finds the
 * target property by name.
 */
using System.Windows.Controls;
using Model.WebApi;
using System.Reflection;

namespace Client.LoginPanel.RegistrationUnit
{
    /// <summary>
    /// OccupationRegistration.xaml 的交互逻辑
    /// </summary>
    public partial class OccupationRegistration : UserControl ,IRegistrationUnitBase
    {
        public OccupationRegistration()
        {
            InitializeComponent();
        }

        public void SetInitialValue(string value)
        {
            ValueTextBox.Text = value;
        }

        public PropertyInfo Property
        {
            get { return typeof (UserSakaiInfoModel).GetProperty("Occupation"); }
        }

        public string Value
        {
            get { return ValueTextBox.Text; }
        }

        public bool IsValid
        {
            // Whitespace-only text passes, because only null or empty text is rejected.
            get { return !string.IsNullOrEmpty(ValueTextBox.Text); }
        }
    }
}
