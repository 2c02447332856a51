/*
 * Holds a note's case links, with flags that summarise pending, removed and conflicted links, an
 * Initialized flag and a sync summary. AddPendingLink starts a new link from an incident record.
 * NoteLinkType is a separate enum from NoteLinkState.
 */
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Links;

public enum NoteLinkType
{
    PendingNew,
    PendingOnServer,
    PendingOrphan,
    Linked,
    Orphan,
    Removed,
}

public interface INoteLinks
{
    event EventHandler? Updated;
    bool HasPendingUpdate { get; }
    bool HasRemovedLinks { get; }
    bool HasConflictedLinks { get; }
    bool HasLinks { get; }
    bool Initialized { get; }
    IReadOnlyCollection<INoteLink> Values { get; }
    ISyncStatusSummary SyncSummary { get; }
    void AddPendingLink(IIncidentRecord record);
}
