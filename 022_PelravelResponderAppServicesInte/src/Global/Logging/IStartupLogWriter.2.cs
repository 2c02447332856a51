/*
 * Writes startup details into a given log scope and records a critical exception raised during
 * startup.
 */
using System;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Global.Logging
{
    public interface IStartupLogWriter
    {
        void StartupProperties(ILogScope scope);

        void LogCriticalStartupFailure(Exception exception);
    }
}
