/*
 * Course-center attachment file view model that adds nothing to AttachmentFileViewModel. It is a
 * separate type that CourseInfoAttachmentService resolves from the service locator for downloads.
 */
using Client.Infrastructure.ViewModel.File;
using Model.WebApi;
using System.Windows;
using Unity;
using Client.Infrastructure.ViewModel;
using Client.Infrastructure.ServiceInterface;
using Client.CourseCenter.Interface;
using Client.Infrastructure;
using Client.CourseCenter.Panel;
using Client.Infrastructure.ContextMenuOperationBase;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Events;

namespace Client.CourseCenter
{
    public class CourseInfoAttachmentFileViewModel : AttachmentFileViewModel
    {
        public CourseInfoAttachmentFileViewModel()
            : base()
        {

        }
    }
}
