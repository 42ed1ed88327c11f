using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using CommonServiceLocator;
using Model;
using Model.WebApi;

namespace Client.CourseTabs.Learning
{
    /// <summary>
    /// 上传文件并加入活动或扩展资源文件夹（两个视图的“添加文件”按钮）
    /// </summary>
    internal static class FolderFileUpload
    {
        /// <summary>
        /// Every type the client knows (FileTypeDict), each up to 100 MiB.
        /// </summary>
        private static readonly List<TypeSizeMapping> SupportedFileTypeAndSize =
            FileTypeDict.ExtMimeDict.Keys.Select(ext => new TypeSizeMapping("." + ext, 100 * 1024 * 1024)).ToList();

        private static readonly string RequirementText =
            "上传文件要求：" + string.Join("、", FileTypeDict.ExtMimeDict.Keys) + "，小于100M";

        /// <summary>
        /// The upload box hands over null when the upload failed; only an uploaded file is added.
        /// </summary>
        public static void Show(Action<FileModel> addToFolder)
        {
            ServiceLocator.Current.GetInstance<IMetroMessageBoxService>().ShowUploadAttachmentMessageBox(
                SupportedFileTypeAndSize, RequirementText, file =>
                {
                    if (file != null) addToFolder(file);
                });
        }
    }
}
