using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Restricted;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Model.Note.Links;

public static class NoteLinkStateExtensions
{
    public static NoteLinkType ToLinkType(this NoteLinkState linkState) => linkState switch
    {
        NoteLinkState.CreatingNew => NoteLinkType.PendingNew,
        NoteLinkState.LinkingNew => NoteLinkType.PendingNew,
        NoteLinkState.Conflicted => NoteLinkType.PendingNew, // A conflicted link is marked as pending new, as in the OnPrem world
        NoteLinkState.LinkingConflictResponse => NoteLinkType.PendingNew, // Conflict Responses are always pending new
        NoteLinkState.LinkingLocal => NoteLinkType.PendingLocal,
        NoteLinkState.LinkingRemote => NoteLinkType.PendingRemote,
        NoteLinkState.Unlinking => NoteLinkType.Removing,
        NoteLinkState.Linked => NoteLinkType.Linked,
        NoteLinkState.Unlinked => NoteLinkType.Removed,
        _ => throw new ArgumentException($"Unexpected link state {linkState}", nameof(linkState))
    };

    public static bool IncludeCaseNumberInDto(this NoteLinkState linkState) => linkState
        is NoteLinkState.Conflicted
        or NoteLinkState.LinkingLocal
        or NoteLinkState.LinkingConflictResponse
        or NoteLinkState.LinkingRemote
        or NoteLinkState.Linked;

    public static bool IsPendingUpdate(this NoteLinkState linkState) => linkState.IsPendingLink() || linkState.IsPendingUnlink();

    public static bool IsRemoved(this NoteLinkState linkState) => linkState is NoteLinkState.Unlinked or NoteLinkState.Unlinking;
    
    public static bool IsPendingLink(this NoteLinkState linkState) => linkState is 
        NoteLinkState.CreatingNew or 
        NoteLinkState.LinkingNew or 
        NoteLinkState.Conflicted or 
        NoteLinkState.LinkingConflictResponse or 
        NoteLinkState.LinkingLocal or 
        NoteLinkState.LinkingRemote;
    
    public static bool IsPendingUnlink(this NoteLinkState linkState) => linkState is NoteLinkState.Unlinking;
}
