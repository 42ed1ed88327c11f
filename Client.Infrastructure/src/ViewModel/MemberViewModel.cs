/*
 * Wraps a member model as a context menu item and exposes its role as bool flags for binding:
 * exact-role checks, plus at-least and at-most checks that compare the enum's numeric values.
 * FillWithModel takes the model and its role; the Role and IsOnline setters raise change notices
 * for every flag derived from them, so bound views refresh together.
 */
using System;
using System.Linq.Expressions;
using Model;
using Model.WebApi;

namespace Client.Infrastructure.ViewModel
{
    public class MemberViewModel : ContextMenuOperationBase.ContextMenuItem
    {
        private UserSakaiRoleEnum _role;

        public virtual MemberModel Model { get; set; }

        public bool IsTeacher
        {
            get { return Role  == UserSakaiRoleEnum.Teacher; }
        }

        public override string ContextMenuTitle
        {
            get
            {
                // Falls back to the bare label while no model has been set.
                if (Model != null)
                {
                    return "成员：" + Model.Name;
                }
                else
                {
                    return "成员：";
                }
            }
        }

        public override bool CanView()
        {
            return true;
        }

        public UserSakaiRoleEnum Role
        {
            get { return _role; }
            set
            {
                // Assigning the current role again returns early, so no change notices fire.
                if (value == _role)
                {
                    return;
                }

                _role = value;
                // Every flag below is computed from Role, so notices go out for all thirteen
                // names; a new derived flag has to be added to this list too or its binding will
                // not update.
                RaisePropertyChanged(() => Role);
                RaisePropertyChanged(() => IsTeacher);
                RaisePropertyChanged(() => IsAssistant);
                RaisePropertyChanged(() => IsStudent);
                RaisePropertyChanged(() => IsVisitor);
                RaisePropertyChanged(() => IsAboveTeacher);
                RaisePropertyChanged(() => IsAboveAssistant);
                RaisePropertyChanged(() => IsAboveStudent);
                RaisePropertyChanged(() => IsAboveVisitor);
                RaisePropertyChanged(() => IsBelowTeacher);
                RaisePropertyChanged(() => IsBelowAssistant);
                RaisePropertyChanged(() => IsBelowStudent);
                RaisePropertyChanged(() => IsBelowVisitor);
            }
        }

        public bool IsAssistant
        {
            get { return Role == UserSakaiRoleEnum.TeachingAssistant; }
        }

        public bool IsStudent
        {
            get { return Role == UserSakaiRoleEnum.Student; }
        }

        public bool IsVisitor
        {
            get { return Role == UserSakaiRoleEnum.Visitor; }
        }

        /// <summary>
        /// The Above and Below checks are inclusive and follow the numeric order in which
        /// UserSakaiRoleEnum declares its members, so both are true when Role equals the named
        /// role.
        /// </summary>
        public bool IsAboveTeacher
        {
            get { return Role >= UserSakaiRoleEnum.Teacher; }
        }

        public bool IsAboveAssistant
        {
            get { return Role >= UserSakaiRoleEnum.TeachingAssistant; }
        }

        public bool IsAboveStudent
        {
            get { return Role >= UserSakaiRoleEnum.Student; }
        }

        public bool IsAboveVisitor
        {
            get { return Role >= UserSakaiRoleEnum.Visitor; }
        }


        public bool IsBelowTeacher
        {
            get { return Role <= UserSakaiRoleEnum.Teacher; }
        }

        public bool IsBelowAssistant
        {
            get { return Role <= UserSakaiRoleEnum.TeachingAssistant; }
        }

        public bool IsBelowStudent
        {
            get { return Role <= UserSakaiRoleEnum.Student; }
        }

        public bool IsBelowVisitor
        {
            get { return Role <= UserSakaiRoleEnum.Visitor; }
        }

        private bool _isOnline;

        public bool IsOnline
        {
            get { return _isOnline; }
            set
            {
                // Unchanged values return early; otherwise IsOffline is notified as well because
                // it is the negation of IsOnline.
                if (value.Equals(_isOnline))
                {
                    return;
                }
                _isOnline = value; 
                RaisePropertyChanged(()=>IsOnline);
                RaisePropertyChanged(()=>IsOffline);
            }
        }

        public bool IsOffline { get { return !IsOnline; } }

        public void FillWithModel(MemberModel member)
        {
            Model = member;
            // A null member throws here, after Model has already been set to null.
            Role = member.Role;

            // A StudentModel always ends up with the Student role whatever its own Role holds; if
            // the two differ, the setter runs twice and the flags are notified twice.
            if (member is StudentModel)
            {
                Role = UserSakaiRoleEnum.Student;
            }
        }
    }
}
