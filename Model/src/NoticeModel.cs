namespace Model
{
    /// <summary>
    /// 系统公告，字段名与公告服务器返回的一致；MessageSource 为 "11" 的是重要公告
    /// </summary>
    public class NoticeModel
    {
        public string id { get; set; }
        public string MessageContent { get; set; }
        public string MessageSource { get; set; }
    }
}
