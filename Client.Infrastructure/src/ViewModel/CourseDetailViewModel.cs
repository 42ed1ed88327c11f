/*
 * Wraps a course detail model for binding, exposing its description, its teachers and flags for
 * which attached files exist. FillWithModel is the entry point: it sets Model, which raises
 * notices for the model and the three Has flags, puts placeholder text in place of a missing
 * description, and then rebuilds Teachers from the model's teacher list. Description and the flags
 * read Model directly, so reading them before any model is set throws a NullReferenceException.
 */
using System.Collections.ObjectModel;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;
using CommonServiceLocator;
using Model;
using Client.Infrastructure.ViewModel.File;

namespace Client.Infrastructure.ViewModel
{
    public class CourseDetailViewModel : NotificationObject
    {
        private CourseDetailModel _model;
        public CourseDetailModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                // Assigning the same model again raises no notifications.
                if (Equals(value, _model))
                {
                    return;
                }
                _model = value;
                RaisePropertyChanged(() => Model);
                // The three Has flags are computed from Model, so each is re-raised whenever Model
                // changes.
                RaisePropertyChanged(()=>HasTeacherIntro);
                RaisePropertyChanged(()=>HasCalendar);
                RaisePropertyChanged(()=>HasSyllabus);
            }
        }

        public ObservableCollection<MemberViewModel> Teachers { get; set; }

        public CourseDetailViewModel()
        {
            Teachers = new ObservableCollection<MemberViewModel>();
        }

        public string Description
        {
            get
            {
                return Model.Description;
            }
        }

        public void FillWithModel(CourseDetailModel model)
        {
            Model = model;
            // A description that is null, empty or the literal text "null" is replaced, and the
            // replacement is written into the model object itself.
            if (string.IsNullOrEmpty(Model.Description)||Model.Description == "null")
            {
                Model.Description = "尚未添加课堂信息";
            }
            // The Model setter does not raise Description, so it is raised here, after any
            // placeholder has been applied.
            RaisePropertyChanged(()=>Description);
            // Teachers are replaced on every refill. Each teacher's Role is overwritten with
            // Teacher before the member view model is filled.
            Teachers.Clear();
            foreach (var teacher in model.MyTeacherList)
            {
                teacher.Role = UserSakaiRoleEnum.Teacher;
                var teaMemberViewModel = ServiceLocator.Current.GetInstance<MemberViewModel>();
                teaMemberViewModel.FillWithModel(teacher);
                Teachers.Add(teaMemberViewModel);
            }
        }

        public bool HasTeacherIntro
        {
            get
            {
                // True once the model carries any non-empty file id; the same test backs
                // HasCalendar and HasSyllabus.
                return !string.IsNullOrEmpty(Model.TeacherFileId);
            }
        }

        public bool HasCalendar
        {
            get
            {
                return !string.IsNullOrEmpty(Model.CalendarFileId);
            }
        }

        public bool HasSyllabus
        {
            get
            {
                return !string.IsNullOrEmpty(Model.SyllabusFileId);
            }
        }
    }
}
