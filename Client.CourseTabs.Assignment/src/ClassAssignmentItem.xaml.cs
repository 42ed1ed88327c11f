/*
 * A user control that only loads its XAML layout; it sets no data context, so it binds to whatever
 * it inherits from its parent.
 */
using System.Windows.Controls;

namespace Client.CourseTabs.Assignment
{
    /// <summary>
    /// ClassAssignmentItem.xaml 的交互逻辑
    /// </summary>
    public partial class ClassAssignmentItem : UserControl
    {
        public ClassAssignmentItem()
        {
            InitializeComponent();
        }
    }
}
