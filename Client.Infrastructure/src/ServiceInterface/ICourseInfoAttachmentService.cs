namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 查看和下载课堂信息的附件（大纲、日历、教学团队）
    /// </summary>
    public interface ICourseInfoAttachmentService
    {
        void ViewCourseInfoAttachment(string attachmentid);
        void DownloadCourseInfoAttachment(string attachmentid);
    }
}
