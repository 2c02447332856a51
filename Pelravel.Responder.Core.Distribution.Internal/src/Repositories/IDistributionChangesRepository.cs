/*
 * Persists change details in three groups: general changes, put and removed by value, and agency
 * and user changes, which can also be listed in full and removed by identifier.
 */
using Change = Pelravel.Responder.Core.Distribution.Change;

namespace Pelravel.Responder.Core.Distribution.Internal.Repositories;

public interface IDistributionChangesRepository
{
    Task PutAsync(Change.ChangeDetails value);
    Task RemoveAsync(Change.ChangeDetails value);

    Task PutAgencyAsync(Change.ChangeDetails value);
    Task<IEnumerable<Change.ChangeDetails>> GetAllAgencyAsync();
    Task RemoveAgencyAsync(string id);

    Task PutUserAsync(Change.ChangeDetails value);
    Task<IEnumerable<Change.ChangeDetails>> GetAllUserAsync();
    Task RemoveUserAsync(string id);
}
