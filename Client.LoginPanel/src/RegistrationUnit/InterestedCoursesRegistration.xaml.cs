/*
 * Backs a text-box registration unit for the InterestedCourses field of UserSakaiInfoModel. The
 * box is filled by SetInitialValue and read back unchanged by Value, while IsValid only demands
 * some text.
 */
using System.Windows.Controls;
using Model.WebApi;
using System.Reflection;

namespace Client.LoginPanel.RegistrationUnit
{
    /// <summary>
    /// InterestedCoursesRegistration.xaml 的交互逻辑
    /// </summary>
    public partial class InterestedCoursesRegistration : UserControl ,IRegistrationUnitBase
    {
        public InterestedCoursesRegistration()
        {
            InitializeComponent();
        }

        public void SetInitialValue(string value)
        {
			ValueTextBox.Text = value;
        }

        public PropertyInfo Property
        {
            // The property is looked up by name on every access, and GetProperty returns null if
            // the model has no public property with that name.
            get { return typeof (UserSakaiInfoModel).GetProperty("InterestedCourses"); }
        }

        public string Value
        {
			get { return ValueTextBox.Text; }
        }

        public bool IsValid
        {
			get { return !string.IsNullOrEmpty(ValueTextBox.Text); }
        }
    }
}
