/*
 * Exception that carries a service CloudProcessInfo result and an UndoneReasonEnum value, both set
 * by the thrower.
 */
using System;
using Client.Infrastructure.MoocFileServiceReference;

namespace Client.Infrastructure.Exceptions
{
    public class TransferUndoneException : Exception
    {
        public CloudProcessInfo Result;

        public UndoneReasonEnum Reason { get; set; }
    }
}
