/*
 * Loads a course's members and then its learning catalog when the course is entered, and reports
 * success as a bool instead of throwing. The two loads run strictly in order, so the catalog
 * update is skipped if fetching members throws. Any exception from either step goes to the
 * exception-collecting service, is written to the publish log, and makes Initialize return false.
 */
using System;
using Client.Infrastructure;
using Client.Infrastructure.ServiceInterface;
using System.Threading.Tasks;

namespace Client.CourseTabs.Learning
{
    public class CourseMemberAndCatalogInitializer : ICourseEnterInitializer
    {
        private readonly ICourseMemberBusinessService _courseMemberBusinessService;
        private readonly ILearningPanelBusinessService _learningPanelBusinessService;
        private readonly IExceptionCollectingService _exceptionCollectingService;

        public CourseMemberAndCatalogInitializer(
              ICourseMemberBusinessService courseMemberBusinessService,
              ILearningPanelBusinessService learningPanelBusinessService,
              IExceptionCollectingService exceptionCollectingService)
        {
            this._courseMemberBusinessService = courseMemberBusinessService;
            this._learningPanelBusinessService = learningPanelBusinessService;
            this._exceptionCollectingService = exceptionCollectingService;
        }

        public async Task<bool> Initialize()
        {
            try
            {
                // Members are awaited first, and the catalog update starts only after they finish.
                await _courseMemberBusinessService.GetCourseMembers();
                await _learningPanelBusinessService.UpdateCatalog();
                return true;
            }
            catch (Exception ex)
            {
                this._exceptionCollectingService.Collect(ex);
                // Only the exception message is logged, prefixed with the method tag; the full
                // exception goes to Collect above.
                PublishLogger.LogCls.WriteLog(PublishLogger.LogCls.LogPath, "<CourseMemberAndCatalogInitializer.Initialize>__________" + ex.Message.ToString());
                return false;
            }
        }
    }
}
