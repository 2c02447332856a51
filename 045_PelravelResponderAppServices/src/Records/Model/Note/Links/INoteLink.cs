/*
 * Defines one link from a note to a case number. The link moves through creating, linking, linked
 * and unlinking states, and can enter a conflicted state in which a second incident record
 * competes. CanUndoRemove tells whether UndoRemove may follow Remove.
 */
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Links;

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
    Unlinked,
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
