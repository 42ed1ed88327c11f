/*
 * A course-page link. It has a caption, a list of rules that must all return true before it is
 * shown, and the command that follows it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Commands;

namespace Client.Infrastructure.ViewModelInterface
{
    /// <summary>
    /// 课堂主页上的链接；规则都成立时才显示
    /// </summary>
    public interface ICourseLinkViewModel
    {
        string LinkHeader { get; }
        List<Func<bool>> Rules { get; }
        DelegateCommand GotoLinkCommand { get; }
    }
}
