/*
 * Defines a course link labelled "syllabus" whose GotoLinkCommand opens the current course's
 * syllabus attachment by SyllabusFileId. Its rules require CourseInfoPanel among CurrentRegin's
 * tab modules and a true HasSyllabus from GetAtt. Both rules are evaluated lazily against the
 * services' current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Infrastructure.ViewModelInterface;
using Client.Infrastructure.ServiceInterface;
using Client.Infrastructure.ViewModel;
using Microsoft.Practices.Prism.Commands;

namespace Client.MoocContentPanel.ViewModel
{
    public class SyllabusLink : ICourseLinkViewModel
    {
        public string LinkHeader
        {
            get { return "大纲"; }
        }
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IPresenterService _presenterService;
        private readonly ICourseInfoAttachmentService _courseInfoAttachmentService;
        private readonly ICourseCenterBusinessService _courseCenterBusinessService;

        public List<Func<bool>> Rules { get; private set; }

        public DelegateCommand GotoLinkCommand { get; private set; }

        public SyllabusLink(ILoginBusinessService loginBusinessService,IPresenterService presenterService,ICourseInfoAttachmentService courseInfoAttachmentService,ICourseCenterBusinessService courseCenterBusinessService)
        {
            _loginBusinessService = loginBusinessService;
            _presenterService = presenterService;
            _courseInfoAttachmentService = courseInfoAttachmentService;
            _courseCenterBusinessService = courseCenterBusinessService;
            GotoLinkCommand = new DelegateCommand(GotoLink);
            
            // The first rule is a lambda and the second is the GetAtt method group; neither runs
            // during construction, so the services need not have a current course yet.
            Rules = new List<Func<bool>> 
            {
                () =>
                    _loginBusinessService.CurrentRegin.Model.CourseTabModules.Contains("CourseInfoPanel")
                    ,GetAtt
            }; 
        }
        /// <summary>
        /// Reads HasSyllabus through CurrentCourse, which must be non-null when the rule is
        /// evaluated.
        /// </summary>
        public bool GetAtt()
        {
            return _courseCenterBusinessService.CurrentCourse.CourseDetail.HasSyllabus;
        }
        /// <summary>
        /// Resolves SyllabusFileId from CurrentCourse when the command executes, so switching
        /// course between the rule check and the click opens the newer course's file.
        /// </summary>
        public void GotoLink()
        {
            _courseInfoAttachmentService.ViewCourseInfoAttachment(_courseCenterBusinessService.CurrentCourse.CourseDetail.Model.SyllabusFileId);
        }
    }
}
