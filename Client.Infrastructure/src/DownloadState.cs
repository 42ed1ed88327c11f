namespace Client.Infrastructure
{
    /// <summary>
    /// Represents the state of 'FileDownloader'
    /// </summary>
    public enum DownloadState
    {
        /// <summary>
        /// Zero value, so a newly created state starts out as Ready.
        /// </summary>
        Ready,
        Downloading,
        Downloaded,
        Failed
    }
}
