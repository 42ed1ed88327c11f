namespace Client.Infrastructure.Exceptions
{
    /// <summary>
    /// 传输未完成的原因
    /// </summary>
    public enum UndoneReasonEnum
    {
        Canceled,
        Failed
    }
}
