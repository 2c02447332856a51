/*
 * Exception for denied permission that also carries a collection of available agencies, stored as
 * given and exposed read-only to the catcher.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Permissions;

public class PermissionDeniedException : Exception
{
    public PermissionDeniedException(string message, IReadOnlyCollection<IAgency> availableAgencies) : base(message)
    {
        AvailableAgencies = availableAgencies;
    }

    public IReadOnlyCollection<IAgency> AvailableAgencies { get; }
}
