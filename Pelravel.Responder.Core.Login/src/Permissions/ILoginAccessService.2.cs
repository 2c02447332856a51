using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Permissions;

/// <summary>
/// Provides access to UserAccess requests.
/// </summary>
public interface ILoginAccessService
{
    /// <summary>
    /// Request permissions for a User
    /// </summary>
    Task RequestPermissionsAsync();

    /// <summary>
    /// Gets whether the user is Authorised.
    /// </summary>
    bool IsAuthorised { get; }

    IReadOnlyCollection<IAgency> AvailableAgencies { get; }

}
