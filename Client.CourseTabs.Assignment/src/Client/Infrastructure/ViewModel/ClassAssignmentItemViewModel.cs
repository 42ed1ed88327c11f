/*
 * Holds one class's list of student assignment entries and a filtered view of them for display.
 * FillWithModel only updates entries already in Students: it pairs each with a submission record
 * by matching user name to student id, gives unmatched students a default unsubmitted record, then
 * shows the full list. The status filter commands replace OnShowingStudents with a new collection
 * selected from Students. ShowAllStudentCommand and RestoreCommand point it back at Students
 * itself.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using Model.WebApi;
using Client.CourseTabs.Assignment.ViewModel;

namespace Client.Infrastructure.ViewModel
{
    public class ClassAssignmentItemViewModel:NotificationObject
    {
        private readonly ICourseCenterBusinessService _centerBusinessService;
        public CourseViewModel CurrentCourse
        {
            // Read from the service on every access, so this class raises no change notification
            // when the course changes.
            get { return _centerBusinessService.CurrentCourse; }
        }

        public string ClassCode { get; set; }
        /// <summary>
        /// 当前查看的是哪个作业
        /// </summary>
        private AssignmentViewModel _currentAssignment;

        public AssignmentViewModel CurrentAssignment
        {
            get { return _currentAssignment; }
            set
            {
                _currentAssignment = value;
                RaisePropertyChanged(() => CurrentAssignment);
            }
        }

        public ClassAssignmentItemViewModel(ICourseCenterBusinessService centerBusinessService )
        {
            _centerBusinessService = centerBusinessService;
            RestoreCommand = new DelegateCommand(Restore);
            Students = new ObservableCollection<StudentAssignmentViewModel>();
            OnShowingStudents = new ObservableCollection<StudentAssignmentViewModel>();
            ShowUnsubmitedStudentCommand = new DelegateCommand(()=>
                {
                    // Each filter copies the matching entries into a new collection, so students
                    // later added to Students do not appear in the filtered view.
                    OnShowingStudents =
                        new ObservableCollection<StudentAssignmentViewModel>(
                            Students.Where(s => s.Status == SubmitionStatusEnum.UnSubmit));
                });
            ShowUngratedStudentCommand = new DelegateCommand(() =>
            {
                OnShowingStudents =
                    new ObservableCollection<StudentAssignmentViewModel>(
                        Students.Where(s =>s.Status==SubmitionStatusEnum.NotGraded));
            });
            ShowGratedStudentCommand = new DelegateCommand(() =>
            {
                OnShowingStudents =
                    new ObservableCollection<StudentAssignmentViewModel>(
                        Students.Where(s => s.Status== SubmitionStatusEnum.Graded));
            });
            ShowAllStudentCommand=new DelegateCommand(() =>
                {
                    // Assigns the same instance rather than a copy, so later changes to Students
                    // show directly; if Students is already shown, the setter skips notification.
                    OnShowingStudents = Students;
                });
        }

        public ObservableCollection<StudentAssignmentViewModel> Students { get; set; }

        public ObservableCollection<StudentAssignmentViewModel> OnShowingStudents
        {
            set
            {
                // ObservableCollection does not override Equals, so this compares references: a
                // freshly filtered collection always notifies.
                if (Equals(value, _onShowingStudents)) return;
                _onShowingStudents = value;
                RaisePropertyChanged(() => OnShowingStudents);
            }
            get
            {
                return _onShowingStudents;

            }
        }

        /// <summary>
        /// 正在显示的学生
        /// </summary>
        private ObservableCollection<StudentAssignmentViewModel> _onShowingStudents;



        public DelegateCommand ShowAllStudentCommand { get; set; }
        public DelegateCommand ShowUnsubmitedStudentCommand { get; set; }
        public DelegateCommand ShowUngratedStudentCommand { get; set; }
        public DelegateCommand ShowGratedStudentCommand { get; set; }
        public DelegateCommand RestoreCommand { get; set; }

        private void Restore()
        {
            OnShowingStudents = Students;
        }

        public void FillWithModel(IEnumerable<StudentAssignmentSubmitionStatusModel> submitedStudent, AssignmentViewModel assignment)
        {
            foreach (var stu in Students)
            {
                stu.FillWithAssignment(assignment);
                var hisSubmit =
                   submitedStudent.SingleOrDefault(
                       sub => sub.UserName== stu.Student.Model.Id);
                if (hisSubmit != null)
                {
                    // Changes the caller's record object itself before handing it to the student
                    // entry.
                    hisSubmit.Submited = true ;
                    stu.FillWithSubmitionModel(hisSubmit);
                }
                else
                {
                    // Unmatched students get an ungraded, unsubmitted record with grade "0" and no
                    // id.
                    stu.FillWithSubmitionModel(new StudentAssignmentSubmitionStatusModel
                    {
                        IsGraded = false,
                        Submited = false,
                        GradePoint = "0",
                        Id = null
                    });
                }
            }
            // After refilling, any active filter is dropped and the whole list is shown.
            OnShowingStudents = Students;
        }
    }
}
