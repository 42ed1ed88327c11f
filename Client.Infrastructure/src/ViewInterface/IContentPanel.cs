using System;
using System.Collections.Generic;

namespace Client.Infrastructure.ViewInterface
{
    /// <summary>
    /// 登录后进入的内容面板；规则都成立时才能进入
    /// </summary>
    public interface IContentPanel
    {
        List<Func<bool>> Rules { get; }
    }
}
