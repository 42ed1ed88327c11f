using System.Collections.Generic;
using System.Threading.Tasks;
using Model.WebApi;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 课堂目录（主题、专题、学习单元、文件夹和文件）的 Web API
    /// </summary>
    public interface ICourseCatalogWebApiService
    {
        Task<IEnumerable<TopicModel>> GetCourseCatalog(string courseid);
        Task<IEnumerable<FolderModel>> GetLearningUnitRoot(string learningunitid);
        Task<IEnumerable<FolderModel>> GetCoursewareStruct(string coursewarefolderid);
        Task<FolderSubItemModel> GetExtraFolderResource(string folderid);
        Task DeleteFolder(string folderid);
        Task PutFolder(string folderid, string newtitle);
        Task MoveFolderUp(string parentid, string folderid);
        Task MoveFolderDown(string parentid, string folderid);
        Task SetTopic(string topicid, bool ispublic);
        Task NewCourseTopic(string courseid, int order, string newtitle);
        Task NewSpecialTopic(string courseid, int order, string newtitle);
        Task NewFolder(string folderid, int order, string newtitle);
        Task NewLearningUnit(string topicid, JsonLearningUnitSubmitionModel submitionModel);
        Task EditLearningUnit(string learningunitid, JsonLearningUnitSubmitionModel submitionModel);
        Task AddFileToFolder(string parentid, FileModel fileModel, string username);
        Task DeleteFolderFile(string fileid);
    }
}
