/*
 * Contract for how long a session lasts and its warning offset.
 */
using System;

namespace Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration
{
    public interface ISessionExpiration
    {
        TimeSpan SessionDuration { get; }
        TimeSpan SessionWarningOffset { get; }
    }
}
