/*
 * Keeps a persistent map from download keys to local file paths, which serves as a download cache.
 * The constructor loads the map from an XML file beside the assembly and falls back to an empty
 * map on any load error. It then drops entries whose files are gone and makes sure the cache
 * folder exists. EnqueueNewRecord adds or updates an entry, CheckFileExist looks one up and prunes
 * it if its file has vanished, and SaveFileRecordXml writes the whole map back. Changes stay in
 * memory until that save.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.Utilities;
using PublishLogger;

#endregion

namespace Client.Service
{
    // FileRepositoryService

    public class FileRepositoryService : IFileRepositoryService
    {
        private readonly XmlSerializer _repositoryXmlSerializer = new XmlSerializer(typeof (FileRepository));
        private readonly string _repositoryXmlPath;
        public FileRepository Repository { get; set; }
        public FileRepositoryService()
        {
            Repository = new FileRepository();
            Assembly assembly = Assembly.GetExecutingAssembly();
            var fileInfo = new FileInfo(assembly.Location);
            DirectoryInfo directory = fileInfo.Directory;
            _repositoryXmlPath = directory.FullName+"/filerepo.dll";
            FileCatcheFolderPath = directory.FullName+"/fileCacheFolder/";

            try
            {
                using (var xtr = new XmlTextReader(_repositoryXmlPath))
                {
                    // DTDs are prohibited and no resolver is set, so a DTD in the file causes a
                    // load error and no external resources are fetched.
                    xtr.DtdProcessing = DtdProcessing.Prohibit;
                    xtr.XmlResolver = null;
                    Repository = _repositoryXmlSerializer.Deserialize(xtr) as FileRepository;
                }
            }
            catch (Exception e)
            {
                LogCls.WriteLog(LogCls.LogPath,@"<FileRepositoryService.FileRepositoryService>__________" + e.Message.ToString());
            }
            finally
            {
                // This runs whether loading succeeded, threw, or the cast yielded null, so
                // Repository is never null afterwards.
                if (Repository == null)
                {
                    Repository = new FileRepository();
                }
            }
            // Drops entries whose files were deleted since the last run; the pruned list is not
            // written back until SaveFileRecordXml is called.
            Repository.FileIdPathPairList.RemoveAll(pair => !File.Exists(pair.Path));
            var dirInfo = new DirectoryInfo(FileCatcheFolderPath);
            if(!dirInfo.Exists) dirInfo.Create();
        }

        public string FileCatcheFolderPath { get; set; }

        public void SaveFileRecordXml()
        {
            if (File.Exists(_repositoryXmlPath))
            {
                // The old file is deleted first so the new XML replaces it completely.
                File.Delete(_repositoryXmlPath);
            }
            using (var xtw = new XmlTextWriter(_repositoryXmlPath, Encoding.UTF8))
            {
                _repositoryXmlSerializer.Serialize(xtw, Repository);
            }
        }

        public void EnqueueNewRecord(string id, string path)
        {
            if (Repository.FileIdPathPairList == null)
            {
                Repository.FileIdPathPairList = new List<FileIdPathPair>();
            }
            // Ids are kept unique: an existing id only has its path replaced, so Single below and
            // in CheckFileExist finds exactly one entry.
            if (!Repository.FileIdPathPairList.Exists(pair => pair.Id == id))
            {
                Repository.FileIdPathPairList.Add(new FileIdPathPair {Id = id, Path = path});
            }
            else
            {
                Repository.FileIdPathPairList.Single(pair => pair.Id == id).Path = path;
            }
        }

        public FileState CheckFileExist(string url)
        {
            if (Repository.FileIdPathPairList.Exists(pair => pair.Id == url))
            {
                FileIdPathPair fileIdPathPair = Repository.FileIdPathPairList.Single(pair => pair.Id == url);
                // A recorded entry whose file no longer exists is removed from memory and reported
                // as missing.
                if (File.Exists(fileIdPathPair.Path))
                {
                    return new FileState
                    {
                        Exsited = true,
                        FileInfo =new FileInfo(fileIdPathPair.Path),
                    };
                }
                Repository.FileIdPathPairList.Remove(fileIdPathPair);
            }
            return new FileState
            {
                Exsited=false
            };
        }
    }
}
