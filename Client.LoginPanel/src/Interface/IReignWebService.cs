/*
 * Returns the teaching domains synchronously, as a sequence of ReignModel.
 */
using System.Collections.Generic;
using Model.WebApi;

namespace Client.LoginPanel.Interface
{
    /// <summary>
    /// 教学域列表
    /// </summary>
    public interface IReignWebService
    {
        IEnumerable<ReignModel> GetReigns();
    }
}
