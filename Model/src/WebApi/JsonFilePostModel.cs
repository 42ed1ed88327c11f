using Newtonsoft.Json;

namespace Model.WebApi
{
    /// <summary>
    /// 上传到云端后加入文件夹的文件；与附件登记的字段相同
    /// </summary>
    public class JsonFilePostModel : JsonAttachmentRegistrationModel
    {
        /// <summary>
        /// 原文件资源地址
        /// </summary>
        [JsonIgnore]
        public string UrlOrg { get { return UrlUpload; } }

        /// <summary>
        /// 根据已登记的附件填写
        /// </summary>
        public void FillWithFileModel(FileModel fileModel, string user)
        {
            Title = fileModel.Name;
            UserName = user;
            SizeUpload = fileModel.Size;
            SizePreview = fileModel.SizePreview;
            UrlUpload = fileModel.Url;
            UrlPreview = fileModel.UrlPreview;
            TypeUpload = fileModel.Type;
            TypePreview = fileModel.TypePreview;
            Storage = "1";
        }
    }
}
