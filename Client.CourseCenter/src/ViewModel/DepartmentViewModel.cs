using System.Collections.ObjectModel;
using Client.Infrastructure.ContextMenuOperationBase;
using Client.Infrastructure.ViewModel;
using Model;

namespace Client.CourseCenter.ViewModel
{
    /// <summary>
    /// Model for Faculty Info
    /// </summary>
    public class DepartmentViewModel : ContextMenuItem
    {
        public DepartmentModel Model { get; set; }
        /// <summary>
        /// Returns List of course info
        /// </summary>
        public ObservableCollection<CurriculumViewModel> CurriculumList { get; set; }


        /// <summary>
        /// Transform data from portal to view model
        /// </summary>
        /// <param name="model">department info from portal</param>
        public void FileWithModel(DepartmentModel model)
        {
            // Only replaces the model; CurriculumList is left unchanged and must be filled
            // separately.
            Model = model;
        }

        public DepartmentViewModel()
        {
            // Created here so bindings and callers can add courses without a null check.
            CurriculumList = new ObservableCollection<CurriculumViewModel>();
        }


        /// <summary>
        /// Falls back to the bare "开课单位：" prefix while no department model has been assigned.
        /// </summary>
        public override string ContextMenuTitle
        {
            get
            {
                if (Model != null)
                {
                    return "开课单位：" + Model.Name;
                }
                return "开课单位：";
            }
        }
    }
}
