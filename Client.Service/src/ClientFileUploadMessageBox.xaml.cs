/*
 * Code-behind for a user control whose content is declared in XAML.
 */
namespace Client.Service
{
    using System.Windows.Controls;

    public partial class ClientFileUploadMessageBox : UserControl
    {
        public ClientFileUploadMessageBox()
        {
            // Builds the XAML-declared content; without it the control stays empty.
            this.InitializeComponent();
        }
    }
}
