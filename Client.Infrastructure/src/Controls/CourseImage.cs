/*
 * Shows a course picture given by the URL in SourceInCloud. When the property changes, an empty
 * value or the text "null" in any letter case shows a packaged default image. Any other value has
 * the cloud and local base addresses removed to form a path, which IImageDownloadService
 * downloads. Source is set only if the value is still current and the file exists. FileDownloaded
 * sets Source straight from a file path.
 */
using Client.Infrastructure.ServiceInterface;
using CommonServiceLocator;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Client.Infrastructure.Controls
{
    public class CourseImage : Image
    {
        /// <summary>
        /// Fixed base addresses that are cut out of incoming values to form the download path.
        /// </summary>
        public static string CloudBaseUrl { get { return "http://203.0.113.10:10131"; } }
        public static string LocalBaseUrl { get { return "http://localhost:21563"; } }

        public static readonly DependencyProperty SourceInCloudProperty =
         DependencyProperty.Register(
             "SourceInCloud",
             typeof(string),
             typeof(CourseImage),
             new FrameworkPropertyMetadata(
             string.Empty,
                 FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                 OnSourceInCloudPropertyChanged
             )
         );

        public string SourceInCloud
        {
            get { return (string)GetValue(SourceInCloudProperty); }
            set { SetValue(SourceInCloudProperty, value); }
        }

        /// <summary>
        /// Declared async void, so the caller does not wait for the download; the handler resumes
        /// after the await and then sets Source.
        /// </summary>
        private async static void OnSourceInCloudPropertyChanged(
         DependencyObject d,
         DependencyPropertyChangedEventArgs e)
        {
            string uriString = (string)e.NewValue;
            var image = (CourseImage)d;
            // ToLower makes the "null" check case-insensitive, so "NULL" also gives the default
            // image.
            if (string.IsNullOrEmpty(uriString) || uriString.ToLower() == "null")
            {
                image.Source = new BitmapImage(new Uri("/Client.CourseCenter;component/bookdefault.jpg", UriKind.Relative));
                return;
            }

            // Replace removes every occurrence, not just a prefix: CloudBaseUrl followed by
            // "/img/a.jpg" becomes "/img/a.jpg", and a value with neither base address passes
            // through unchanged.
            string url = uriString.Replace(CloudBaseUrl, "");
            string fileLocalPath = url.Replace(LocalBaseUrl, "");

            var imageService = ServiceLocator.Current.GetInstance<IImageDownloadService>();
            FileInfo downloadedFile = await imageService.DownloadImage(fileLocalPath);
            // Earlier downloads are not cancelled when SourceInCloud changes again; one whose value
            // is no longer current leaves Source to the download of the current value. A failed
            // download leaves no file, so it sets nothing.
            if (image.SourceInCloud != uriString || !downloadedFile.Exists) return;
            image.Source = new BitmapImage(new Uri(downloadedFile.FullName));
        }

        /// <summary>
        /// Sets Source without checking SourceInCloud, so a later change of SourceInCloud can
        /// replace this image.
        /// </summary>
        public void FileDownloaded(string filePath)
        {
            this.Source = new BitmapImage(new Uri(filePath));
        }

    }
}
