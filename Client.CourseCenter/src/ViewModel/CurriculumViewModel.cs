/*
 * Shows a curriculum model as a context-menu entry titled with a fixed prefix followed by the
 * curriculum name.
 */
using Client.Infrastructure.ContextMenuOperationBase;
using Model;

namespace Client.CourseCenter.ViewModel
{
    public class CurriculumViewModel : ContextMenuItem
    {
        public CurriculumModel Model { get; set; }

        /// <summary>
        /// create a CurriculumViewModel
        /// </summary>
        /// <param name="model"> model of curriculum</param>
        public CurriculumViewModel(CurriculumModel model)
        {
            this.Model = model;
        }

        public override string ContextMenuTitle
        {
            get
            {
                // With no model the bare prefix is returned, so reading the title never touches a
                // null model.
                if (Model != null) 
                    return "课程：" + Model.CurriculumName;
                return "课程：";
            }
        }
    }
}
