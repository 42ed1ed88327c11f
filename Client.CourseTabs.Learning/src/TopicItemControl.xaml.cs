/*
 * Code-behind that only loads the XAML for a topic item; behavior lives in the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.CourseTabs.Learning
{
    /// <summary>
    /// TopicItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class TopicItemControl : UserControl
    {
        public TopicItemControl()
        {
            InitializeComponent();
        }
    }
}
