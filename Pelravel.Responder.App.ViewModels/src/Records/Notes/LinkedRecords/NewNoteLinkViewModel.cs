/*
 * Holds a link between a note and an incident record that is not yet linked. The parameterized
 * view model factory calls Initialize with the note and the record. LinkToNote then adds the
 * record to the note's links as pending, inside a logged user action scope, so Initialize must run
 * before it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class NewNoteLinkViewModel : BaseEditableNoteLinkViewModel, IParameterizedViewModel<INote, IEditableIncidentRecord>
    {
        private INote? _note;

        public NewNoteLinkViewModel(
            ILogger<NewNoteLinkViewModel> logger,
            IUiContext uiContext
        ) : base(logger, uiContext)
        {
        }

        public void Initialize(INote note, IEditableIncidentRecord incidentRecord)
        {
            _note = note;
            EditableIncidentRecord = incidentRecord;
        }

        /// <inheritdoc />
        public override void LinkToNote()
        {
            using (_logger.BeginUserActionScope(UserAction.LinkedRecordEditLink, s => s.Note(_note!)))
            {
                _note!.Links.AddPendingLink(EditableIncidentRecord);
            }
        }
    }
}
