/*
 * Turns navigation events published through Prism's event aggregator into HTTP reports to a
 * behaviour collector. The constructor subscribes ten events: enter and left for courses, tabs,
 * learning units, coursewares and activities. Each handler calls Report with a behaviour name and
 * a target id. Report reads the current user when the event arrives, builds a UserBehaviorModel,
 * and posts it as JSON with the token service's HTTP client. Nothing awaits Report, so several
 * reports can be in flight at once and complete in any order.
 */
using System;
using System.Text;
using Client.Infrastructure.GlobalEvent;
using Client.Infrastructure.ServiceInterface;
using Microsoft.Practices.Prism.Events;
using Model;
using Model.Behavior;
using Newtonsoft.Json;
using PublishLogger;

namespace Client.BehaviorReporter
{
    /// <summary>
    /// Hears the enter/left events the parts publish and sends each, with the user and the time,
    /// to the behaviour collector.
    /// </summary>
    public class BehaviorReporter
    {
        private readonly ILoginBusinessService _loginBusinessService;
        private readonly IHostConfigurationService _hostConfigurationService;
        private readonly IClientTokenService _clientTokenService;

        public BehaviorReporter(IEventAggregator eventAggregator, ILoginBusinessService loginBusinessService,
            IHostConfigurationService hostConfigurationService, IClientTokenService clientTokenService)
        {
            _loginBusinessService = loginBusinessService;
            _hostConfigurationService = hostConfigurationService;
            _clientTokenService = clientTokenService;
            // For courses, learning units, coursewares and activities the payload's Model.Id is
            // sent as the target. The two tab events send the payload's ToString() text instead.
            eventAggregator.GetEvent<CourseEnteredEvent>().Subscribe(course => Report("CourseEnter", course.Model.Id));
            eventAggregator.GetEvent<CourseLeftEvent>().Subscribe(course => Report("CourseLeft", course.Model.Id));
            eventAggregator.GetEvent<TabEnterEvent>().Subscribe(tab => Report("TabEnter", tab.ToString()));
            eventAggregator.GetEvent<TabLeftEvent>().Subscribe(tab => Report("TabLeft", tab.ToString()));
            eventAggregator.GetEvent<LearningUnitEnterEvent>().Subscribe(unit => Report("LearningUnitEnter", unit.Model.Id));
            eventAggregator.GetEvent<LearningUnitLeftEvent>().Subscribe(unit => Report("LearningUnitLeft", unit.Model.Id));
            eventAggregator.GetEvent<CoursewareEnterEvent>().Subscribe(courseware => Report("CoursewareEnter", courseware.Model.Id));
            eventAggregator.GetEvent<CoursewareLeftEvent>().Subscribe(courseware => Report("CoursewareLeft", courseware.Model.Id));
            eventAggregator.GetEvent<ActivityEnterEvent>().Subscribe(activity => Report("ActivityEnter", activity.Model.Id));
            eventAggregator.GetEvent<ActivityLeftEvent>().Subscribe(activity => Report("ActivityLeft", activity.Model.Id));
        }

        /// <summary>
        /// A failed report is logged only, so the user's work is never interrupted.
        /// </summary>
        private async void Report(string behavior, string targetId)
        {
            // The whole body is inside the try because an async void method returns no task. An
            // exception escaping here would reach no caller.
            try
            {
                // The user name is read at event time, not at subscription, so reports made after
                // a new login carry the new user. With no user logged in, this read throws and the
                // catch below logs it.
                var record = new UserBehaviorModel
                {
                    UserName = _loginBusinessService.CurrentUser.UserName,
                    Behavior = behavior,
                    TargetId = targetId,
                    Time = DateTime.Now.ConvertToJavaLong()
                };
                // Sent to UserBehavior/Collect, resolved against the collector base. That base
                // keeps its last path segment only if it ends with a slash.
                var content = new System.Net.Http.StringContent(JsonConvert.SerializeObject(record), Encoding.UTF8, "application/json");
                var response = await _clientTokenService.GetHttpClient().PostAsync(
                    new Uri(new Uri(_hostConfigurationService.UserBehaviorCollectorWebApiBase), "UserBehavior/Collect"), content);
                // A non-success status is turned into an exception here, so it reaches the same
                // log as network errors.
                response.EnsureSuccessStatusCode();
            }
            catch (Exception ex)
            {
                // Only the exception message is written, tagged with the method name; the stack
                // trace is not kept.
                LogCls.WriteLog(LogCls.LogPath, "<BehaviorReporter.Report>__________" + ex.Message.ToString());
            }
        }
    }
}
