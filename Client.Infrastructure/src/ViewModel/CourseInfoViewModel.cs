/*
 * Holds a course detail model given at construction and raises no change notifications.
 */
using Model.WebApi;

namespace Client.Infrastructure.ViewModel
{
    public class CourseInfoViewModel
    {

        public CourseDetailModel Model { get; set; }

        public CourseInfoViewModel(CourseDetailModel model)
        {
            Model = model;
        }
    }
}
