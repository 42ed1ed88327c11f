namespace Client.Infrastructure
{
    /// <summary>
    /// Called with the local path of the downloaded image.
    /// </summary>
    public delegate void ImageDownloadedDelegate(string filePath);
}
