/*
 * Code-behind for a single assignment item view; it only loads its XAML and has no logic of its
 * own.
 */
using System.Windows.Controls;

namespace Client.CourseTabs.Assignment
{
    /// <summary>
    /// Interaction logic for AssignmentItemControl.xaml
    /// </summary>
    public partial class AssignmentItemControl : UserControl
    {
        public AssignmentItemControl()
        {
            InitializeComponent();
        }
    }
}
