/*
 * A user control whose only behavior is building its visual tree from its markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
namespace Client.CourseTabs.Assignment
{
    public partial class SubmitionView : UserControl
    {
        public SubmitionView()
        {
            // Without this call, none of the markup-defined content would appear.
            InitializeComponent();
        }
    }
}
