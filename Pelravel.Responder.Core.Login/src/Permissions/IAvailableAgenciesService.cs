/*
 * Lists the agencies the user may use, looks one up by key, names the current agency, and signals
 * when the list changes.
 */
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Permissions;

public interface IAvailableAgenciesService
{
    event EventHandler AgenciesUpdated;

    IReadOnlyCollection<IAgency> AvailableAgencies { get; }

    IAgency this[string key] { get; }

    IAgency CurrentAgency { get; }

    string CurrentAgencyName { get; }

    string GetAgencyName(string agencyId);
}
