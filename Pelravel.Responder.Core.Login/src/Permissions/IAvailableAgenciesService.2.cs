using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Permissions;

/// <summary>
/// Provides agencies service, indicates authorisation.
/// </summary>
public interface IAvailableAgenciesService
{
    /// <summary>
    /// Raised when a login result is returned or a logout has been performed,
    /// these require updates from an service (or login workflow) to update any relevant user data. (the user itself or available agencies)
    /// </summary>
    event EventHandler AgenciesUpdated;

    /// <summary>
    /// Returns the list of Agencies a User can login to.
    /// </summary>
    IReadOnlyCollection<IAgency> AvailableAgencies { get; }

    /// <summary>
    /// Get agency from available agency collection with agency id.
    /// </summary>
    IAgency this[string key] { get; }

    /// <summary>
    /// Returns the current logged in agency
    /// </summary>
    IAgency CurrentAgency { get; }

    /// <summary>
    /// Returns the current logged in agency name
    /// </summary>
    string CurrentAgencyName { get; }

    string GetAgencyName(string agencyId);
}
