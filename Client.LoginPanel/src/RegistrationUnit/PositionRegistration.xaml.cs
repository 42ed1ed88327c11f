/*
 * Backs a combo-box registration unit for the Position field of UserSakaiInfoModel. An initial
 * value is applied as the combo box text, and Value reads the content of the selected item.
 */
using System.Windows.Controls;
using Model.WebApi;
using System.Reflection;

namespace Client.LoginPanel.RegistrationUnit
{
    /// <summary>
    /// PositionRegistration.xaml 的交互逻辑
    /// </summary>
    public partial class PositionRegistration : UserControl ,IRegistrationUnitBase
    {
        public PositionRegistration()
        {
            InitializeComponent();
        }

        public void SetInitialValue(string value)
        {
            ProviceList.Text = value;
        }

        public PropertyInfo Property
        {
            get { return typeof (UserSakaiInfoModel).GetProperty("Position"); }
        }

        public string Value
        {
			// With nothing selected, SelectedItem is null and this line throws
			// NullReferenceException, so callers should check IsValid first.
			get { return ((ComboBoxItem)ProviceList.SelectedItem).Content.ToString(); }
        }

        public bool IsValid
        {
			get { return !(ProviceList.SelectedItem == null); }
        }
    }
}
