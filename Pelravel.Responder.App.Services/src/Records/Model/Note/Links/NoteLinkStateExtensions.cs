/*
 * Maps note link states to link types and sorts them into groups for building DTOs and for pending
 * checks. The six pending states count as pending links, and Removed is the one pending unlink. So
 * IsPendingUpdate is false for Linked and Orphan, while Removed counts both as removed and as
 * pending.
 */
using System;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Links;

public static class NoteLinkStateExtensions
{
    /// <summary>
    /// Several states fold into one type: three map to PendingNew and two map to PendingOrphan. Any
    /// state that is not listed throws ArgumentException.
    /// </summary>
    public static NoteLinkType ToLinkType(this NoteLinkState linkState) => linkState switch
    {
        NoteLinkState.PendingNew => NoteLinkType.PendingNew,
        NoteLinkState.PendingNewOnServer => NoteLinkType.PendingNew,
        NoteLinkState.Conflicted => NoteLinkType.PendingNew, // A conflicted link keeps its new record until the conflict is resolved
        NoteLinkState.PendingNewOrphan => NoteLinkType.PendingOrphan, // The new record is gone, or the conflict was accepted
        NoteLinkState.PendingOnServer => NoteLinkType.PendingOnServer,
        NoteLinkState.PendingOrphan => NoteLinkType.PendingOrphan,
        NoteLinkState.Linked => NoteLinkType.Linked,
        NoteLinkState.Orphan => NoteLinkType.Orphan,
        NoteLinkState.Removed => NoteLinkType.Removed,
        _ => throw new ArgumentException($"Unexpected link state {linkState}", nameof(linkState))
    };

    /// <summary>
    /// True for each listed state except PendingNew, Orphan and Removed. For example, PendingNew
    /// gives false while PendingNewOnServer gives true.
    /// </summary>
    public static bool IncludeCaseNumberInDto(this NoteLinkState linkState) => linkState
        is NoteLinkState.PendingNewOnServer
        or NoteLinkState.Conflicted
        or NoteLinkState.PendingNewOrphan
        or NoteLinkState.PendingOnServer
        or NoteLinkState.PendingOrphan
        or NoteLinkState.Linked;

    public static bool IsPendingUpdate(this NoteLinkState linkState) => linkState.IsPendingLink() || linkState.IsPendingUnlink();

    /// <summary>
    /// Orphan and Removed both count as removed, but only Removed is also a pending unlink.
    /// </summary>
    public static bool IsRemoved(this NoteLinkState linkState) => linkState is NoteLinkState.Orphan or NoteLinkState.Removed;
    
    public static bool IsPendingLink(this NoteLinkState linkState) => linkState is 
        NoteLinkState.PendingNew or 
        NoteLinkState.PendingNewOnServer or 
        NoteLinkState.PendingNewOrphan or 
        NoteLinkState.Conflicted or 
        NoteLinkState.PendingOnServer or 
        NoteLinkState.PendingOrphan;
    
    public static bool IsPendingUnlink(this NoteLinkState linkState) => linkState is NoteLinkState.Removed;
}
