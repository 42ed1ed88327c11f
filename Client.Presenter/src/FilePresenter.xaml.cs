using System.ComponentModel;
using Client.Infrastructure.ViewInterface;
using Client.Infrastructure.ViewModelInterface;

namespace Client.Presenter
{
    /// <summary>
    /// FilePresenter.xaml 的交互逻辑：预览一个文件的窗口
    /// </summary>
    public partial class FilePresenter : IFilePresenter
    {
        public FilePresenter(IFilePresenterViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void FilePresenterOnClosing(object sender, CancelEventArgs e)
        {
            // Closing releases the file and hides the window, so this single shared window can be
            // shown again later.
            ((FilePresenterViewModel)DataContext).ClosePresenterCommand.Execute();
            e.Cancel = true;
        }
    }
}
