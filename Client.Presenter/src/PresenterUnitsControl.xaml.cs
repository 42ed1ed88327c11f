/*
 * Picks a presenter unit for a file from its TypePreview value and shows it in PresenterHost. Any
 * previous unit is released first. The new unit is resolved from the service locator, given the
 * file view model and path, and then started. Unsupported types leave no current unit.
 */
using System;
using System.Windows.Controls;

using CommonServiceLocator;
using Client.Infrastructure.ViewModel.File;
using Client.Infrastructure.ServiceInterface;
using Model;
using PublishLogger;

namespace Client.Presenter
{
    /// <summary>
    /// PresenterUnitsControl.xaml 的交互逻辑
    /// </summary>
    public partial class PresenterUnitsControl : UserControl
    {
        #region Properties

        public FileViewModel ActivityFile { get; set; }

        public IPresenterUnit CurrentUnit { get; set; }
        #endregion
        public void OpenFile(FileViewModel fileViewModel, string filePath)
        {
            try
            {
                // The old unit is released even when the new type turns out to be unsupported, so
                // nothing is left playing.
                if (CurrentUnit != null)
                {
                    CurrentUnit.Release();
                    CurrentUnit = null;
                }
                // The type checks are separate ifs, so if two of them matched, the last assignment
                // would win.
                if(fileViewModel.Model.TypePreview==FileTypeDict.ExtMimeDict["xps"])
                {
                    CurrentUnit = ServiceLocator.Current.GetInstance<XpsPresenter>();
                }
                if (fileViewModel.Model.TypePreview == FileTypeDict.ExtMimeDict["png"]
                    || fileViewModel.Model.TypePreview == FileTypeDict.ExtMimeDict["jpg"])
                {
                    CurrentUnit = ServiceLocator.Current.GetInstance<ImagePresenter>();
                }
                if(fileViewModel.Model.TypePreview == FileTypeDict.ExtMimeDict["wmv"] 
                    || fileViewModel.Model.TypePreview == FileTypeDict.ExtMimeDict["wma"])
                {
                    CurrentUnit = ServiceLocator.Current.GetInstance<PpPlayer>();
                }
                if (fileViewModel.Model.TypePreview == FileTypeDict.ExtMimeDict["swf"])
                {
                    CurrentUnit = ServiceLocator.Current.GetInstance<FlashPresenter>();
                }

                // For an unsupported type, PresenterHost.Content is left unchanged.
                if (CurrentUnit == null)
                    return;

                PresenterHost.Content = CurrentUnit;
                // The parameters must be passed before Start, because ImagePresenter.Start builds
                // its Uri from the path set here.
                CurrentUnit.PassTargetParameter(fileViewModel, filePath);
                CurrentUnit.Start();
            }
            catch (Exception e)
            {
                // Failures are logged only; CurrentUnit may still hold a unit whose Start threw.
                LogCls.WriteLog(LogCls.LogPath, "<PresenterUnitsControl.OpenFile>__________" + e.Message.ToString());
            }
        }
        #region Ctor
        public PresenterUnitsControl()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Same release step as at the start of OpenFile, without opening another file.
        /// </summary>
        public void Release()
        {
            if (CurrentUnit != null)
            {
                CurrentUnit.Release();
                CurrentUnit = null;
            }
        }
    }
}
