/*
 * Declares one method that receives the exception from a failed startup.
 */
using System;

namespace Pelravel.Responder.App.Services.Internal.Logging
{
    public interface IStartupLogWriter
    {
        void LogCriticalStartupFailure(Exception exception);
    }
}
