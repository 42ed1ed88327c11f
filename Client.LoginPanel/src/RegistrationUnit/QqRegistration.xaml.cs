using System.Reflection;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using Model.WebApi;
namespace Client.LoginPanel.RegistrationUnit
{
    public partial class QqRegistration : UserControl, IRegistrationUnitBase
    {

        /// <summary>
        /// Needs five or more digits and nothing else, the first being 1 to 9. For example, "10000"
        /// passes, while "09999" and "qq10000" fail.
        /// </summary>
        public Regex QqRegx = new Regex(@"^[1-9]\d{4,}$");
        public QqRegistration()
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
                // "Qq".
                return typeof(UserSakaiInfoModel).GetProperty("Qq");

            }
        }

        public string Value
        {
            get { return ValueTextBox.Text; }
        }


        public bool IsValid
        {
            get { return QqRegx.IsMatch(ValueTextBox.Text); }
        }
    }
}
