using System.Collections.Generic;
using Newtonsoft.Json;

namespace Model.WebApi
{
    public enum FolderTypeEnum
    {
        CoursewareFolder,
        ExtendFolder
    }

    /// <summary>
    /// 学习单元下的文件夹（课件、活动、扩展资源）
    /// </summary>
    public class FolderModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "parentID")]
        public string ParentId { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "folderType")]
        public FolderTypeEnum FolderType { get; set; }

        [JsonProperty(PropertyName = "itemsCount")]
        public int ItemsCount { get; set; }

        [JsonProperty(PropertyName = "subItem")]
        public FolderSubItemModel SubItem { get; set; }
    }

    public class FolderSubItemModel
    {
        [JsonProperty(PropertyName = "subFolders")]
        public IEnumerable<FolderModel> SubFolders { get; set; }

        [JsonProperty(PropertyName = "files")]
        public IEnumerable<FileModel> Files { get; set; }
    }

    /// <summary>
    /// 云盘目录
    /// </summary>
    public class DirectoryModel
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        [JsonProperty(PropertyName = "subItem")]
        public DirectorySubItemModel SubItem { get; set; }
    }

    public class DirectorySubItemModel
    {
        [JsonProperty(PropertyName = "subDirectories")]
        public IEnumerable<DirectoryModel> SubDirectories { get; set; }

        [JsonProperty(PropertyName = "files")]
        public IEnumerable<FileModel> Files { get; set; }
    }
}
