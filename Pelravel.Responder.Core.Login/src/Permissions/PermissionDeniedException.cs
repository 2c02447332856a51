/*
 * Exception for refused access that carries the agencies the user may still choose and,
 * optionally, a code naming the refusal.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Permissions;

public class PermissionDeniedException : Exception
{
    /// <summary>
    /// errorCode defaults to null when no specific reason applies.
    /// </summary>
    public PermissionDeniedException(string message, IReadOnlyCollection<IAgency> availableAgencies, PermissionErrorCode? errorCode = null) : base(message)
    {
        AvailableAgencies = availableAgencies;
        ErrorCode = errorCode;
    }

    public IReadOnlyCollection<IAgency> AvailableAgencies { get; }
    public PermissionErrorCode? ErrorCode { get; }
}
