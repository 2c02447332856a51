/*
 * Session length, plus the offset used for session warnings.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.SessionExpiration;

public interface ISessionExpiration
{
    TimeSpan SessionDuration { get; }

    TimeSpan SessionWarningOffset { get; }
}
