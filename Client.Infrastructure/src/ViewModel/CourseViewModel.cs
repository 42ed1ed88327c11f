/*
 * Wraps one CourseModel for the course centre and exposes it through bindable properties.
 * FillWithModel must run first: it sets Model, IconUrl, Role and SourceInCloud, and setting Role
 * refreshes every role flag. The icon address has either of two known host prefixes removed, and
 * the rest is appended to a fixed image host. The role flags are computed on each read from Role.
 * OnView passes this instance to the injected course centre service.
 */
using System;
using Client.Infrastructure.ContextMenuOperationBase;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;
using Model;
using CommonServiceLocator;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;

namespace Client.Infrastructure.ViewModel
{
    /// <summary>
    /// One course entry in the course centre. It resolves the icon source and exposes flags that
    /// depend on the user's role.
    /// </summary>
    public class CourseViewModel : ContextMenuItem
    {
        /// <summary>
        /// Supplied through the constructor; OnView is its only use in this class.
        /// </summary>
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        /// <summary>
        /// Backing field for CourseDetail; this class never assigns it, so it stays null until a
        /// caller sets the property.
        /// </summary>
        private CourseDetailViewModel _courseDetail;

        /// <summary>
        /// Static, so every instance strips the same prefix in FillWithModel.
        /// </summary>
        public static string CloudBaseUrl
        {
            get { return "http://203.0.113.10:10131"; }
        }

        /// <summary>
        /// Stripped after CloudBaseUrl, so a URL carrying either prefix ends up as a bare path.
        /// </summary>
        public static string LocalBaseUrl
        {
            get { return "http://localhost:21563"; }
        }

        public BaseMetroDialog CourseDetailDialog { get; set; }

        private CourseModel _model;
        public CourseModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                // Equals(object, object) skips reassigning the same instance. This setter raises
                // no change notification, so bindings to Model do not refresh when it changes.
                if (Equals(value, _model))
                {
                    return;
                }
                _model = value;
            }
        }

        private string _iconUrl;

        public CourseViewModel(ICourseCenterBusinessService courseCenterBusinessService)
        {
            _courseCenterBusinessService = courseCenterBusinessService;
        }

        /// <summary>
        /// Model must not be null, because IconUrl is read from it straight away.
        /// </summary>
        public void FillWithModel(CourseModel model)
        {
            Model = model;
            // IconUrl keeps the raw server value, while SourceInCloud below holds the rebased
            // address that the view shows.
            IconUrl = Model.IconUrl;
            Role = model.UserRole;
            // A course with no icon falls back to the default book image packed in the
            // Client.CourseCenter assembly.
            if (string.IsNullOrEmpty(Model.IconUrl))
            {
                SourceInCloud = "/Client.CourseCenter;component/bookdefault.jpg";
            }
            else
            {
                // Replace removes every occurrence, not only a leading one. For example,
                // CloudBaseUrl followed by "/img/a.jpg" becomes "/img/a.jpg". A URL that contains
                // neither prefix is kept whole.
                var realUrl = Model.IconUrl.Replace(CloudBaseUrl, "");
                var properUrl = realUrl.Replace(LocalBaseUrl, "");

                // The remaining path is joined to the host by plain concatenation, with no
                // separator added. A path that has no leading slash is joined straight onto the
                // port number.
                SourceInCloud = "http://203.0.113.11:21563" + properUrl;
            }
        }

        public CourseDetailViewModel CourseDetail
        {
            get
            {
                return _courseDetail;
            }
            set
            {
                _courseDetail = value;
                // Notifies even when the same value is set again, because there is no equality
                // check here.
                RaisePropertyChanged(() => CourseDetail);
            }
        }
        public string IconUrl
        {
            get { return _iconUrl; }
            set
            {
                // Like CourseDetail, this setter raises a notification on every assignment.
                _iconUrl = value;
                RaisePropertyChanged(() => IconUrl);
            }
        }

        public DelegateCommand CloseDetailPageCommand { get; set; }

        private UserSakaiRoleEnum _role;
        public UserSakaiRoleEnum Role
        {
            get
            {
                return _role;
            }
            set
            {
                // Every derived role flag is raised as well, so bindings refresh when the role
                // changes.
                _role = value;
                RaisePropertyChanged(()=>Role);
                RaisePropertyChanged(()=>IsTeacher);
                RaisePropertyChanged(()=>IsAssistant);
                RaisePropertyChanged(()=>IsStudent);
                RaisePropertyChanged(()=>IsVisitor);
                RaisePropertyChanged(()=>IsAboveTeacher);
                RaisePropertyChanged(()=>IsAboveAssistant);
                RaisePropertyChanged(()=>IsAboveStudent);
                RaisePropertyChanged(()=>IsAboveVisitor);
                RaisePropertyChanged(()=>IsBelowTeacher);
                RaisePropertyChanged(()=>IsBelowAssistant);
                RaisePropertyChanged(()=>IsBelowStudent);
                RaisePropertyChanged(()=>IsBelowVisitor);
            }
        }

        public override void OnView()
        {
            base.OnView();
            // Records this course as the one being shown, which other views read as CurrentCourse.
            _courseCenterBusinessService.SetShowingCourse(this);
        }

        /// <summary>
        /// Falls back to the bare "课堂：" prefix while Model is null, so the menu can show a title
        /// before FillWithModel runs.
        /// </summary>
        public override string ContextMenuTitle
        {
            get
            {
                if (Model != null)
                {
                    return "课堂：" + Model.Title;
                }
                else
                {
                    return "课堂：";
                }
            }
        }

        public override bool CanView()
        {
            // Any course can be opened, whatever the user's role.
            return true;
        }

        /// <summary>
        /// The four exact-match flags below each test one role. A value that is none of the four
        /// leaves all of them false.
        /// </summary>
        public bool IsTeacher
        {
            get
            {
                return Role == UserSakaiRoleEnum.Teacher;
            }
        }

        public bool IsAssistant
        {
            get
            {
                return Role == UserSakaiRoleEnum.Assistant;
            }
        }

        public bool IsStudent
        {
            get
            {
                return Role == UserSakaiRoleEnum.Student;
            }
        }

        public bool IsVisitor
        {
            get
            {
                return Role == UserSakaiRoleEnum.Visitor;
            }
        }

        /// <summary>
        /// The Above and Below flags compare the enum's numeric values, so their meaning depends on
        /// the order of the members in UserSakaiRoleEnum. Each comparison includes the named role
        /// itself.
        /// </summary>
        public bool IsAboveTeacher
        {
            get
            {
                return Role >= UserSakaiRoleEnum.Teacher;
            }
        }

        public bool IsAboveAssistant
        {
            get
            {
                return Role >= UserSakaiRoleEnum.Assistant;
            }
        }

        public bool IsAboveStudent
        {
            get
            {
                return Role >= UserSakaiRoleEnum.Student;
            }
        }

        public bool IsAboveVisitor
        {
            get
            {
                return Role >= UserSakaiRoleEnum.Visitor;
            }
        }

        public bool IsBelowTeacher
        {
            get
            {
                return Role <= UserSakaiRoleEnum.Teacher;
            }
        }

        public bool IsBelowAssistant
        {
            get
            {
                return Role <= UserSakaiRoleEnum.Assistant;
            }
        }

        public bool IsBelowStudent
        {
            get
            {
                return Role <= UserSakaiRoleEnum.Student;
            }
        }

        public bool IsBelowVisitor
        {
            get
            {
                return Role <= UserSakaiRoleEnum.Visitor;
            }
        }

        private string _sourceInCloud;


        public string SourceInCloud
        {
            get
            {
                return _sourceInCloud;
            }
            set
            {
                // The equality check skips the notification when a refill produces the same
                // address, for example when the same model is filled twice.
                if (value == _sourceInCloud)
                {
                    return;
                }
                _sourceInCloud = value;
                RaisePropertyChanged(() => SourceInCloud);
            }
        }
    }
}
