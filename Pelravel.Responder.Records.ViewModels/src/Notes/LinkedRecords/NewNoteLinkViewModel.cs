/*
 * Holds a note and an editable incident record supplied through the parameterized view model
 * factory. When linking is confirmed, it adds that record to the note as a pending link.
 */
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;

public class NewNoteLinkViewModel : BaseEditableNoteLinkViewModel, IParameterizedViewModel<INote, IEditableIncidentRecord>
{
    private INote _note;

    public NewNoteLinkViewModel(ILogger<NewNoteLinkViewModel> logger)
        : base(logger)
    {
    }

    public void Initialize(INote note, IEditableIncidentRecord incidentRecord)
    {
        // Initialize must run before LinkToNote, which dereferences _note.
        _note = note;
        EditableIncidentRecord = incidentRecord;
    }

    public override void LinkToNote()
    {
        using (BeginUserActionScope(UserAction.SharingNoteCreateNewLinkedRecordComplete))
        {
            // The record is only queued as a pending link on the note, within the completion
            // user-action scope.
            _note.Links.AddPendingLink(EditableIncidentRecord);
        }
    }
}
