/*
 * Extends the public session timer with a way to record the last authentication time and refresh
 * availability, and exposes duration, expiry and refresh validity.
 */
using Pelravel.Responder.Core.Login.SessionTimer;

using System;

namespace Pelravel.Responder.Core.Login.Internal.SessionTimer
{
    public interface IInternalSessionTimerService : ISessionTimerService
    {
        void UpdateAuthenticationTime(DateTimeOffset lastAuthTime, bool hasRefresh);
        TimeSpan SessionDuration { get; }
        DateTimeOffset SessionExpiryTime { get; }
        bool IsRefreshValid { get; }
    }
}
