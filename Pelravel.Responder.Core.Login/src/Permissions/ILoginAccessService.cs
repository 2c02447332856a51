/*
 * Outcome of a permissions request: whether the user is authorised, which agencies they may use,
 * and a failure code.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Permissions;

public interface ILoginAccessService
{
    IReadOnlyCollection<IAgency> AvailableAgencies { get; }

    bool IsAuthorised { get; }

    PermissionErrorCode? ErrorCode { get; }

    Task RequestPermissionsAsync();
}
