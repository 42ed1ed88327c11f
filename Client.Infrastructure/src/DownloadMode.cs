/*
 * Enumerates two download modes: for a copy, or for client preview.
 */
namespace Client.Infrastructure
{
    public enum DownloadMode
    {
        ForACopy,
        ForClientPreview
    }
}
