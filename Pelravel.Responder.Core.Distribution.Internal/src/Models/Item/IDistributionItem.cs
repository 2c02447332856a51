/*
 * Defines a tracked change with a settable processing status, plus asynchronous methods to update,
 * save, activate and complete it, with Try methods reporting success.
 */
using Change = Pelravel.Responder.Core.Distribution.Internal.Models.Change;

namespace Pelravel.Responder.Core.Distribution.Internal.Models.Item;

public interface IDistributionItem
{
    Change.DistributionChange Change { get; }
    ProcessingStatus Status { get; set; }

    Task<bool> TryUpdateChangeAsync(Distribution.Change.ChangeDetails details);

    Task SaveNewChangeAsync();

    Task<bool> TryActivateAsync();

    Task RecordChangeCompleteAsync(Change.DistributionChange change);
}
