/*
 * The incident record links of a note, with flags for pending, removed and conflicted links and a
 * sync summary.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.Services.Model.Note.Links;

public interface INoteLinks
{
    event EventHandler Updated;

    bool HasPendingUpdate { get; }
    bool HasRemovedLinks { get; }
    bool HasConflictedLinks { get; }
    bool HasLinks { get; }
    bool Initialized { get; }

    IReadOnlyCollection<INoteLink> Values { get; }
    
    ISyncStatusSummary SyncSummary { get; }

    public void AddPendingLink(IIncidentRecord record);
}

/// <summary>
/// The state of one link, from creation or conflict through linking to linked, unlinking and
/// unlinked.
/// </summary>
public enum NoteLinkState
{
    CreatingNew,
    Conflicted,
    LinkingConflictResponse,
    LinkingNew,
    LinkingLocal,
    LinkingRemote,
    Linked,
    Unlinking,
    Unlinked
}

/// <summary>
/// A coarser classification of a link: pending, linked, or being removed.
/// </summary>
public enum NoteLinkType
{
    PendingNew,
    PendingLocal,
    PendingRemote,
    Linked,
    Removing,
    Removed
}
