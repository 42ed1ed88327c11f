using System;
using System.Collections.Generic;

namespace Client.Infrastructure.ViewInterface
{
    /// <summary>
    /// 课堂主页的页签视图；规则都成立时才显示
    /// </summary>
    public interface ICourseMainPageTabItemView
    {
        List<Func<bool>> Rules { get; set; }
    }
}
