/*
 * Forwards error messages to the single ClientErrorReporter, looked up through the service
 * locator. The lookup and the call run in a task on the TaskUtility.Uits scheduler, so ReportError
 * returns before the message is shown.
 */
namespace Client.Service
{
    using System.Threading;
    using System.Threading.Tasks;

    using Client.Infrastructure;
    using Client.Infrastructure.ServiceInterface;
    using Client.Infrastructure.Utilities;
    using CommonServiceLocator;

    public class ClientReportingService : IClientReportingService
    {
        public void ReportError(string errorMessage)
        {
            Task.Factory.StartNew(
                () => ServiceLocator.Current.GetInstance<ClientErrorReporter>().ReportError(errorMessage),
                CancellationToken.None,
                TaskCreationOptions.None,
                TaskUtility.Uits);
        }
    }
}
