/*
 * Looks up evidence items by id, creating them on request, and exposes the aggregate sync status.
 */
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.Core.Media.Evidence;

public interface IEvidenceService
{
    ISyncStatusAggregator SyncStatus { get; }
    IEvidenceItem GetOrCreateItem(string id, EvidenceType evidenceType);
    IEvidenceItem GetItemById(string id);
}
