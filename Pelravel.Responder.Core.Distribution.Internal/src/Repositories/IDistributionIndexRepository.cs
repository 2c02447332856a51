/*
 * Reads and writes one distribution index for the agency scope and one for the user scope, each
 * through its own get and put pair.
 */
using Pelravel.Responder.Core.Distribution.Internal.Services.Indexes;

namespace Pelravel.Responder.Core.Distribution.Internal.Repositories;

public interface IDistributionIndexRepository
{
    Task<DistributionIndex> TryGetAgencyAsync();
    Task PutAgencyAsync(DistributionIndex value);
    Task<DistributionIndex> TryGetUserAsync();
    Task PutUserAsync(DistributionIndex value);
}
