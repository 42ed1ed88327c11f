namespace Client.Infrastructure.ServiceInterface
{
    /// <summary>
    /// 在错误提示栏中报告错误
    /// </summary>
    public interface IClientReportingService
    {
        void ReportError(string errorMessage);
    }
}
