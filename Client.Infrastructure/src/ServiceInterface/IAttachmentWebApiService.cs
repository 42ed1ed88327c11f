using System.Threading.Tasks;
using Model.WebApi;

namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 登记附件并按 ID 取回
    /// </summary>
    public interface IAttachmentWebApiService
    {
        Task<FileModel> GetAttachmentFileById(string fileid);
        Task<AttachmentRegistrationResult> RegisterAttachment(JsonAttachmentRegistrationModel parameter, string courseid);
    }
}
