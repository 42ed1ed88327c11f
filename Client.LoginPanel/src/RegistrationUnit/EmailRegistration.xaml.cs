/*
 * Email input for registration: it shows a text box, names the Email property of
 * UserSakaiInfoModel that the value belongs to, and checks the text against EmailRegx.
 */
using System.Reflection;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Model.WebApi;
namespace Client.LoginPanel.RegistrationUnit
{
    public partial class EmailRegistration : UserControl, IRegistrationUnitBase
    {
        public Regex EmailRegx = new Regex("^[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?$", RegexOptions.IgnoreCase);
        public EmailRegistration()
        {
            InitializeComponent();
        }

        public void SetInitialValue(string value)
        {
            ValueTextBox.Text = value;
        }

        public PropertyInfo Property
        {
            get
            {
                // GetProperty returns null if UserSakaiInfoModel has no public property named
                // "Email".
                return typeof(UserSakaiInfoModel).GetProperty("Email");

            }
        }

        public string Value
        {
            get { return ValueTextBox.Text; }
        }


        public bool IsValid
        {
            // Checked against the current text on every read, so an empty box reads as invalid.
            get { return EmailRegx.IsMatch(ValueTextBox.Text); }
        }

    }
}
