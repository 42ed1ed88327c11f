/*
 * Describes one download: the file view model, which of its two server copies to fetch, and where
 * to write it. Size and URL are read from the file's model according to Mode.
 */
using Client.Infrastructure.ViewModel.File;

namespace Client.Infrastructure
{
    public class DownloadTaskModel
    {
        public FileViewModel File { get; set; }

        public DownloadMode Mode { get; set; }

        public long TotalSize
        {
            get
            {
                switch (Mode)
                {
                    case DownloadMode.ForACopy:
                        return File.Model.Size;
                    case DownloadMode.ForClientPreview:
                        return File.Model.SizePreview;
                }
                // Any mode other than the two handled cases yields 100 rather than a size from the
                // model.
                return 100;
            }

        }

        public string DownloadUrl
        {
            get
            {
                switch (Mode)
                {
                    case DownloadMode.ForACopy:
                        return File.Model.Url;
                    case DownloadMode.ForClientPreview:
                        return File.Model.UrlPreview;
                }
                // Likewise, an unhandled mode gives no URL.
                return null;
            }
        }

        public string Destination { get; set; }

    }
}
