/*
 * Hosts the learning unit message box view and binds it to the view model it is given by setting
 * that model as the DataContext.
 */
using System.Windows.Input;
using System.Windows.Controls;
using Client.Infrastructure.ViewInterface;
using Microsoft.Practices.Prism.Regions;
using System.Windows;

namespace Client.CourseTabs.Learning.Learning
{
    /// <summary>
    /// LearningUnitMessageBox.xaml 的交互逻辑  
    /// </summary>
    public partial class LearningUnitMessageBox : UserControl
    {
        public LearningUnitMessageBox(LearningUnitMessageBoxViewModel learningUnitMessageBoxViewModel)
        {
            InitializeComponent();
            // The XAML bindings resolve against this view model.
            this.DataContext=learningUnitMessageBoxViewModel;
        }

        private void OkButton_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
