/*
 * Defines one link from a note to a case number. The link moves through pending, linked, orphan
 * and removed states, and can enter a conflicted state in which a second incident record
 * competes. CanUndoRemove tells whether UndoRemove may follow Remove.
 */
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Links;

public enum NoteLinkState
{
    PendingNew,
    PendingNewOnServer,
    PendingNewOrphan,
    PendingOnServer,
    PendingOrphan,
    Conflicted,
    Linked,
    Orphan,
    Removed,
}

public interface INoteLink
{
    event EventHandler? LocalIncidentRecordIdentityChanged;
    string CaseNumber { get; }
    NoteLinkState LinkState { get; }
    IEditableIncidentRecord? LocalIncidentRecord { get; }
    IEditableIncidentRecord? ConflictingIncidentRecord { get; }
    void Remove();
    bool CanUndoRemove { get; }
    void UndoRemove();
    void LinkConflictingRecord();
}
