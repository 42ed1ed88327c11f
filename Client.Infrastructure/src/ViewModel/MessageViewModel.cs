/*
 * Turns a chat message model into one display line plus a source category used for colouring.
 * FillWithModel stores the model and then works out three things in a fixed order. First comes the
 * sender kind: system, me or others, which also sets Who for user messages. Then comes a prefix
 * chosen by room type, and last a body chosen by message type. If the prefix or the body cannot be
 * chosen, MessageToShow becomes null instead of a partial line. Member lookups go through the
 * course member service, so sender names and the me test depend on the members it holds at that
 * moment.
 */
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.ViewModel;
using Model.SignalR;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 消息
    /// </summary>
    public class MessageViewModel : NotificationObject
    {
        private readonly ICourseMemberBusinessService _courseMemberBusinessService;
        
        /// <summary>
        /// 业务模型
        /// </summary>
        public MessageModel Model { get; set; }

        /// <summary>
        /// 消息显示
        /// </summary>
        public string MessageToShow { get; set; }

        private MemberViewModel _who;
        public MemberViewModel Who
        {
            get { return _who; }
            set
            {
                // Setting an equal member again raises no notification.
                if (Equals(value, _who))
                {
                    return;
                }
                _who = value;
                RaisePropertyChanged(() => Who);
            }
        }

        public MessageSourceEnum MessageType { get; set; }

        /// <summary>
        /// 初始化分配
        /// </summary>
        /// <param name="courseMemberBusinessService"></param>
        public MessageViewModel(ICourseMemberBusinessService courseMemberBusinessService)
        {
            _courseMemberBusinessService = courseMemberBusinessService;
        }

        /// <summary>
        /// 使用业务模型初始化
        /// </summary>
        /// <param name="model"></param>
        public void FillWithModel(MessageModel model)
        {
            // Room, Body and Source are read without null checks, so the model must carry all
            // three.
            Model = model;
            FillWithMessage();
        }

        /// <summary>
        ///  用业务模型拼装出消息
        /// </summary>
        private void FillWithMessage()
        {
            // 消息类型判断用于上色
            GetMessageType();

            // 消息 先获得前置字符
            string forehead = GetForehead();

            // 拼装content
            string content = GetContent();

            // Example: a Category room with a Message body gives [类别] followed by the text. An
            // Achievement room gives an empty prefix, so the body stands alone. An unknown room
            // type gives null and leaves MessageToShow null.
            if (forehead == null || content == null)
            {
                MessageToShow = null;
                return;
            }
            // 拼接消息
            MessageToShow = forehead + content;
        }

        /// <summary>
        /// 获取前置字符串
        /// </summary>
        /// <returns></returns>
        private string GetForehead()
        {
            switch (Model.Room.RoomType)
            {
                    // 系统消息
                case ChatRoomType.System:
                    return "[系统]";
                    // 区域
                case ChatRoomType.Area:
                    return "[区域]";
                    // 类别
                case ChatRoomType.Category:
                    return "[类别]";
                    // 成就
                case ChatRoomType.Achievement:
                    return string.Empty;
                default:
                    return null;
            }
        }

        /// <summary>
        /// 获取聊天的content
        /// </summary>
        /// <returns></returns>
        private string GetContent()
        {
            switch (Model.Body.MessageType)
            {
                    // 消息
                case MessageBodyType.Message:
                    return Model.Body.Content;

                    // 进入课程
                case MessageBodyType.Joined:
                    // For join and leave events the body content holds a member id; when no member
                    // matches, the source id is shown in place of the name.
                    MemberViewModel toJoin = _courseMemberBusinessService.GetMemberById((Model.Body.Content));
                    return (toJoin != null ? toJoin.Model.Name : Model.Source.SourceId) + "进入课堂";

                    // 离开课程
                case MessageBodyType.Leaved:
                    MemberViewModel toLeave = _courseMemberBusinessService.GetMemberById((Model.Body.Content));
                    return (toLeave != null ? toLeave.Model.Name : Model.Source.SourceId) + "离开课堂";
            }

            // Any other body type has no text, which makes the whole message null.
            return null;
        }

        /// <summary>
        /// 取消息类别
        /// </summary>
        private void GetMessageType()
        {
            switch (Model.Source.SourceType)
            {
                    // 系统消息
                case MessageSourceType.System:
                    MessageType = MessageSourceEnum.System;
                    break;
                
                    // 用户 当成我和非我处理
                case MessageSourceType.User:
                    // A user id that matches no member is treated as a system message, and Who
                    // keeps its previous value.
                    MemberViewModel member = _courseMemberBusinessService.GetMemberById(Model.Source.SourceId);
                    if (member != null)
                    {
                        Who = member;
                        MessageType = MessageSourceEnum.Others;

                        // The sender starts as Others and becomes Me only when it matches the
                        // member the service returns for the current user.
                        MemberViewModel me = _courseMemberBusinessService.GetMe();
                        // 如果什么发送者等于我
                        if (member == me)
                        {
                            MessageType = MessageSourceEnum.Me;
                        }
                    }
                    else
                    {
                        MessageType = MessageSourceEnum.System;
                    }
                    break;

                default:
                    MessageType = MessageSourceEnum.System;
                    break;
            }            
        }
    }
}
