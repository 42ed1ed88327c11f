using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Automation.Peers;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.ViewModel;
using Model;
using Model.WebApi;
using CommonServiceLocator;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// 课程成员管理结构
    /// </summary>
    public class CourseMemberContainer : NotificationObject
    {
        /// <summary>
        /// 登录业务实现 加载数据依赖
        /// </summary>
        private readonly ILoginBusinessService _loginBusinessService;

        /// <summary>
        /// 原始次序全部成员
        /// </summary>
        public ObservableCollection<MemberViewModel> Members { get; set; }

        /// <summary>
        /// 和当前登录用户相同的用户项集合（扩展可以有多个匹配项）
        /// </summary>
        public MemberViewModel MySelf
        {
            get
            {
                // MySelf is the first entry of Me, or null when the current user is not among the
                // members.
                if (Me.Count >= 1)
                    return Me[0];
                return null;
            }
        }

        /// <summary>
        /// 和当前登录用户相同的用户项集合（扩展可以有多个匹配项）
        /// </summary>
        public ObservableCollection<MemberViewModel> Me { get; set; }

        /// <summary>
        /// 教师集合
        /// </summary>
        public ObservableCollection<MemberViewModel> Teachers { get; set; }

        /// <summary>
        /// 助教集合
        /// </summary>
        public ObservableCollection<MemberViewModel> Assistants { get; set; }

        /// <summary>
        /// 旁听集合
        /// </summary>
        public ObservableCollection<MemberViewModel> Visitors { get; set; }

        /// <summary>
        /// 构造初始化
        /// </summary>
        /// <param name="loginBusinessService"></param>
        public CourseMemberContainer(ILoginBusinessService loginBusinessService)
        {
            _loginBusinessService = loginBusinessService;

            Me = new ObservableCollection<MemberViewModel>();
            Teachers = new ObservableCollection<MemberViewModel>();
            Assistants = new ObservableCollection<MemberViewModel>();
            Visitors = new ObservableCollection<MemberViewModel>();
            Members = new ObservableCollection<MemberViewModel>();
        }

        /// <summary>
        /// 清除集合，重新赋值
        /// </summary>
        public void Clear()
        {
            Members.Clear();
            Me.Clear();
            Teachers.Clear();
            Assistants.Clear();
            Visitors.Clear();
        }

        /// <summary>
        /// 业务模型转展示集合
        /// </summary>
        public void FillWithModel(IEnumerable<MemberModel> members)
        {
            // Everything is emptied first, so a second fill does not duplicate entries in Members
            // or Me.
            Clear();

            // The sequence is materialized once so it is enumerated only once. An IList is reused
            // as it is.
            IList<MemberModel> memberList = members as IList<MemberModel> ?? members.ToList();
            
            // 赋值成员
            foreach (var memberModel in memberList)
            {
                var vm = ServiceLocator.Current.GetInstance<MemberViewModel>();
                vm.FillWithModel(memberModel);
                Members.Add(vm);
            }

            // 拆分成员
            var current = Members.SingleOrDefault(member => member.Model.Id == _loginBusinessService.CurrentUser.Model.UserName);
            // SingleOrDefault above throws if two members share the login user name. With no
            // match, Me stays empty.
            if (current != null) Me.Add(current);

            // Members whose role is not Teacher, Assistant or Visitor stay only in Members. Each
            // matched role refills the collection emptied by Clear, so bound views keep the same
            // instance. A role with no members keeps it empty.
            var roleGroups = from m in Members group m by m.Role;
            foreach (var grouping in roleGroups)
            {
                if (grouping.Key == UserSakaiRoleEnum.Teacher)
                    foreach (var m in grouping) Teachers.Add(m);

                if (grouping.Key == UserSakaiRoleEnum.Assistant)
                    foreach (var m in grouping) Assistants.Add(m);
                
                if (grouping.Key == UserSakaiRoleEnum.Visitor)
                    foreach (var m in grouping) Visitors.Add(m);
            }
        }
    }
}
