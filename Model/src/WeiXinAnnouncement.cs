namespace Model
{
    /// <summary>
    /// 教务处（微信）公告；MessageCreateTime 为 Java 毫秒时间
    /// </summary>
    public class WeiXinAnnouncement
    {
        public string Id { get; set; }
        public string MessageContent { get; set; }
        public long MessageCreateTime { get; set; }
    }
}
