using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.LoginPanel.RegistrationUnit;

namespace Client.LoginPanel
{
    /// <summary>
    /// UserInfoSubmitionMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoSubmitionMessageBox : UserControl
    {
        public UserInfoSubmitionMessageBox()
        {
            InitializeComponent();
            Loaded += UserInfoSubmitionMessageBox_Loaded;
        }
        public UserInfoSubmitionMessageBoxViewModel ViewModel
        {
            get { return (this.DataContext as UserInfoSubmitionMessageBoxViewModel); }
        }

        /// <summary>
        /// The list is filled once on load from the view model's units; DataContext must already be
        /// a UserInfoSubmitionMessageBoxViewModel by then.
        /// </summary>
        void UserInfoSubmitionMessageBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The view model builds the units the selected reign asks for when the view loads.
            ((Microsoft.Practices.Prism.Commands.DelegateCommand)ViewModel.OnLoadedCommand).Execute();
            foreach (IRegistrationUnitBase unit in ViewModel.ShouldSubmitUnits)
            {
                regUnitList.Items.Add(unit);
            }
        }

        /// <summary>
        /// Runs on preview so that setting Handled cancels the click before the button acts, as
        /// long as any unit is invalid.
        /// </summary>
        private void OkButton_OnPreviewMouseDown(object sender, RoutedEventArgs e)
        {
            if (regUnitList.Items.Cast<IRegistrationUnitBase>().Any(unit => !unit.IsValid))
            {
                e.Handled = true;
                ErrorText.Text = "你尚有信息未正确填写";
                return;
            }
            // Only reached when every listed unit is valid, so the model never receives invalid
            // data.
            ViewModel.FillModelWithListItems(regUnitList.Items);
        }

        /// <summary>
        /// Enter and Space press the focused button without a mouse down, so they pass the same
        /// checks first.
        /// </summary>
        private void OkButton_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Space)
            {
                OkButton_OnPreviewMouseDown(sender, e);
            }
        }

    }
}
