/*
 * Wraps a notice model as a context-menu entry: the menu title is built from the notice's message
 * content, and a list of curriculum view models is held alongside it.
 */
using System.Collections.ObjectModel;
using Client.Infrastructure.ContextMenuOperationBase;
using Model;

namespace Client.CourseCenter.ViewModel
{
    public class NoticeViewModel : ContextMenuItem
    {
        public NoticeModel noticeModel { get; set; }
        public ObservableCollection<CurriculumViewModel> CurriculumList { get; set; }
        /// <summary>
        /// Only stores the model; ContextMenuTitle reads it again each time it is asked.
        /// </summary>
        public void FileWithModel(NoticeModel model)
        {
            noticeModel = model;
        }
        public NoticeViewModel()
        {
            // Starts as an empty list.
            CurriculumList = new ObservableCollection<CurriculumViewModel>();
        }

        public override string ContextMenuTitle
        {
            get
            {
                // Without a notice model only the "通告内容：" prefix is returned.
                if (noticeModel != null)
                {
                    return "通告内容：" + noticeModel.MessageContent;
                }
                return "通告内容：";
            }
        }
    }
}
