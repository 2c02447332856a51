/*
 * Audio note item view model. All of its playback state, commands and cleanup come from
 * BaseDurationMediaNoteItemViewModel, with the note item as its model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteAudioItemViewModel : BaseDurationMediaNoteItemViewModel<IMediaNoteItem>
{
    public NoteAudioItemViewModel(ILogger<NoteAudioItemViewModel> logger, IUiContext uiContext, IMediaNoteItem item) : base(logger, uiContext, item)
    {
    }
}
