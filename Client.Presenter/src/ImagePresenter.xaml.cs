/*
 * Shows an image file in two views that share one bitmap: a scroll view and a zoom canvas, toggled
 * by two buttons. PassTargetParameter stores the path, and Start loads it unrotated and switches
 * to scroll mode. Resume reloads the same file with CurrentRotation and leaves the mode as it is.
 * Record and Release do nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Xceed.Wpf.Toolkit.Zoombox;
using Microsoft.Practices.Prism;

using PublishLogger;
using Client.Infrastructure.ServiceInterface;

namespace Client.Presenter
{
    /// <summary>
    /// ImagePresenter.xaml 的交互逻辑
    /// </summary>
    public partial class ImagePresenter : UserControl, IPresenterUnit
    {
        #region Fields
        public double OrgWidth;
        public double OrgHeight;
        /// <summary>
        /// Read only by Resume; Start always loads with Rotate0.
        /// </summary>
        public Rotation CurrentRotation { get;  set; }
        /// <summary>
        /// Passed to new Uri, so it must be an absolute path or URI; a relative one throws
        /// UriFormatException.
        /// </summary>
        public string ImageFile { get;  set; }
        public Size OrgSize { get; set; }
        #endregion
        #region Ctor
        public ImagePresenter()
        {
            InitializeComponent();
        }
        #endregion

        public void Start()
        {
            var image = new BitmapImage();
            // UriSource and Rotation are set between BeginInit and EndInit, so the bitmap loads
            // with both in place.
            image.BeginInit();
            image.UriSource = new Uri(ImageFile);
            image.Rotation = Rotation.Rotate0;
            image.EndInit();
            // Each Start resets the display to scroll mode, whatever mode was active before.
            ScrollMode();

            // Both views get the same bitmap, so switching modes shows the same image without
            // reloading.
            FrameViewBox1.Source = image;
            FrameViewBox2.Source = image;
        }

        public void ZoomMode()
        {
            // Exactly one of the two panels is visible at a time; ScrollMode reverses this.
            OuterCanvas.Visibility = Visibility.Visible;
            ImageScroller.Visibility = Visibility.Collapsed;
        }

        public void ScrollMode()
        {
            OuterCanvas.Visibility = Visibility.Collapsed;
            ImageScroller.Visibility = Visibility.Visible;
        }

        public void Record()
        {
            
        }

        #region IPresenterUnit
        public UriQuery Query { get; set; }
        public void PassTargetParameter(Infrastructure.ViewModel.File.FileViewModel fileViewModel, string filePath)
        {
            ImageFile=filePath;
        }
        #endregion

        /// <summary>
        /// Unlike Start, this keeps the current mode and applies CurrentRotation.
        /// </summary>
        public void Resume()
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.UriSource = new Uri(ImageFile);
            image.Rotation = CurrentRotation;
            image.EndInit();

            FrameViewBox1.Source = image;
            FrameViewBox2.Source = image;
        }

        public void Release()
        {
          
        }

        private void SrollButton_OnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            ScrollMode();
        }

        private void ZoomButton_OnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            ZoomMode();
        }
    }
}
