/*
 * Shows a local XPS file. PassTargetParameter stores only the path and ignores the file view
 * model. Start opens the package read-only and gives its fixed document sequence to Viewer, and
 * Release detaches the document and closes the package.
 */
using System.IO;
using System.Windows.Controls;
using System.Windows.Xps.Packaging;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel.File;

namespace Client.Presenter
{
    /// <summary>
    /// XpsPresenter.xaml 的交互逻辑：呈现下载到本地的 XPS 文档
    /// </summary>
    public partial class XpsPresenter : UserControl, IPresenterUnit
    {
        /// <summary>
        /// Opened by Start and closed by Release; it is null whenever no document is open.
        /// </summary>
        private XpsDocument _document;

        private string FilePath { get; set; }

        public XpsPresenter()
        {
            InitializeComponent();
        }

        public void PassTargetParameter(FileViewModel fileViewModel, string filePath)
        {
            FilePath = filePath;
        }

        public void Start()
        {
            // Needs the local path from PassTargetParameter, which has to be called first. Read
            // access only, so the file on disk is not changed.
            _document = new XpsDocument(FilePath, FileAccess.Read);
            Viewer.Document = _document.GetFixedDocumentSequence();
        }

        public void Release()
        {
            // The viewer is cleared before the package closes, so it holds no pages of a closed
            // package. The null check lets Release run before Start, or twice.
            Viewer.Document = null;
            if (_document != null)
            {
                _document.Close();
                _document = null;
            }
        }
    }
}
