using System;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.Services.Model.Note.Links; // could be temporary link object (local record only),
                                                           // permanent/active link, or resolving conflict

public interface INoteLink
{
    event EventHandler LocalIncidentRecordIdentityChanged;

    string CaseNumber { get; }
    
    NoteLinkState LinkState { get; }
    
    IEditableIncidentRecord LocalIncidentRecord { get; }

    IEditableIncidentRecord ConflictingIncidentRecord { get; }
 
    void Remove();
    bool CanUndoRemove { get; }
    void UndoRemove();

    void LinkConflictingRecord();
}
