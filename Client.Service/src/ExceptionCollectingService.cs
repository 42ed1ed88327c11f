/*
 * Implements the exception collector interface; Collect accepts an exception and returns without
 * acting on it.
 */
#region

using System;
using Client.Infrastructure.ServiceInterface;

#endregion

namespace Client.Service
{
    // ExceptionCollectingService

    public class ExceptionCollectingService : IExceptionCollectingService
    {
        public void Collect(Exception e)
        {
        }
    }
}
