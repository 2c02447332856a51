/*
 * Extends the latest-index service with one operation that updates indexes from a sequence of
 * change details.
 */
using Pelravel.Responder.Core.Distribution.Services;
using Change = Pelravel.Responder.Core.Distribution.Change;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Indexes;

public interface IDistributionIndexService : IDistributionLatestIndexService
{
    Task UpdateIndexesAsync(IEnumerable<Change.ChangeDetails> changes);
}
