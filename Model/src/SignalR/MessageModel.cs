namespace Model.SignalR
{
    /// <summary>
    /// 课堂聊天室的一条消息
    /// </summary>
    public class MessageModel
    {
        public MessageRoom Room { get; set; }
        public MessageBody Body { get; set; }
        public MessageSource Source { get; set; }
    }

    public class MessageRoom
    {
        public ChatRoomType RoomType { get; set; }
    }

    public class MessageBody
    {
        public MessageBodyType MessageType { get; set; }
        public string Content { get; set; }
    }

    public class MessageSource
    {
        public MessageSourceType SourceType { get; set; }
        public string SourceId { get; set; }
    }

    public enum ChatRoomType
    {
        System,
        Area,
        Category,
        Achievement
    }

    public enum MessageBodyType
    {
        Message,
        Joined,
        Leaved
    }

    public enum MessageSourceType
    {
        System,
        User
    }

    /// <summary>
    /// 消息来自自己、他人还是系统
    /// </summary>
    public enum MessageSourceEnum
    {
        Me,
        Others,
        System
    }
}
