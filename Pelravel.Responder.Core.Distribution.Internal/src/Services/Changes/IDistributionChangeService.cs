/*
 * Accepts incoming change details in bulk and, as a separate step that can be cancelled, processes
 * the inactive changes.
 */
using Change = Pelravel.Responder.Core.Distribution.Change;

namespace Pelravel.Responder.Core.Distribution.Internal.Services.Changes;

public interface IDistributionChangeService
{
    Task AddChangesAsync(IEnumerable<Change.ChangeDetails> changeDetails);
    Task ProcessInactiveChangesAsync(CancellationToken cancellationToken);
}
