/*
 * Declares a parameterless void callback for image download failure notifications.
 */
namespace Client.Infrastructure
{
    public delegate void ImageDownloadFailedDelegate();
}
