/*
 * Plain data holders: an id paired with a path, a file's existence flag with its FileInfo, and a
 * repository whose list of pairs starts empty.
 */
using System.Collections.Generic;

namespace Client.Infrastructure.Utilities
{
    public class FileIdPathPair
    {
        public string Id;
        public string Path;
    }
    public class FileState
    {
        public bool Exsited;
        public System.IO.FileInfo FileInfo;
    }
    public class FileRepository
    {
        public List<FileIdPathPair> FileIdPathPairList { get; set; }

        public FileRepository()
        {
            FileIdPathPairList = new List<FileIdPathPair>();
        }
    }
}
