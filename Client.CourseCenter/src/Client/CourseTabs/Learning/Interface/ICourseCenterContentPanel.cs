/*
 * Lets a content panel expose a replaceable list of boolean checks.
 */
using System;
using System.Collections.Generic;

namespace Client.CourseTabs.Learning.Interface
{
    public interface ICourseCenterContentPanel
    {
        List<Func<bool>> Rules { get; set; }
    }
}
