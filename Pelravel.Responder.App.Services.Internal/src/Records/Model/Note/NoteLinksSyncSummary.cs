/*
 * Combines the sync status of each linked incident record's form into one status for a note's
 * links, using the links' lock and rebuilding its tracked items from scratch on each refresh.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class NoteLinksSyncSummary : SyncStatusAggregator
{
    private readonly INoteLinksInternal _noteLinks;
    private static readonly SyncStatus[] s_syncStatusAggregationOrder =
    [
        SyncStatus.Error,
        SyncStatus.Syncing,
        SyncStatus.Pending,
        SyncStatus.Synced
    ];

    /// <summary>
    /// Runs a first refresh in the constructor, so the summary reflects the links that exist when
    /// it is created.
    /// </summary>
    public NoteLinksSyncSummary(INoteLinksInternal noteLinks) : base(noteLinks.Lock, Guid.NewGuid().ToString())
    {
        _noteLinks = noteLinks;
        RefreshUnsafe();
    }

    /// <summary>
    /// Clears tracked items, then tracks the form sync summary of each link's local record,
    /// skipping links with no record or with no form, before the status and active count are
    /// recalculated.
    /// </summary>
    private void RefreshUnsafe()
    {
        ClearTrackedItemsUnsafe();
        _noteLinks.Values.Where(x=>x.LocalIncidentRecord?.Form != null)
            .ForEach(x => TrackItemStateChangeUnsafe(x.LocalIncidentRecord!.Form!.SyncStatusSummary));
        CalculateAndUpdateSyncStatusUnsafe();
        UpdateActiveCountUnsafe();
    }

    /// <summary>
    /// Rebuilds the tracked records after the links changed; listeners hear of it once the update
    /// has run.
    /// </summary>
    public void Refresh(INoteUpdateContext context)
    {
        RefreshUnsafe();
        context.RunActionPostUpdate(InformListenersStateChange);
    }

    protected override IEnumerable<SyncStatus> SyncStatusAggregationOrder() => s_syncStatusAggregationOrder;
}
