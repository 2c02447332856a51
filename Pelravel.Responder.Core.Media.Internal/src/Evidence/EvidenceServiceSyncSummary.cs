/*
 * Tracks and untracks each evidence item's SyncSummary in the base aggregator; EvidenceService
 * calls OnItemAdded whenever it creates an item.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.Core.Media.Internal.Evidence;

public class EvidenceServiceSyncSummary : SyncStatusAggregator
{
    internal void OnItemRemoved(IEvidenceItem item)
    {
        UnTrackItemStateChange(item.SyncSummary);
    }

    internal void OnItemAdded(IEvidenceItem item)
    {
        TrackItemStateChange(item.SyncSummary);
    }
}
