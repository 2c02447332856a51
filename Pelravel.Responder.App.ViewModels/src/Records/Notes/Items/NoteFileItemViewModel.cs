/*
 * File note item view model that adds nothing to BaseDurationMediaNoteItemViewModel, so files get
 * the same duration, playback and availability handling.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteFileItemViewModel : BaseDurationMediaNoteItemViewModel<IMediaNoteItem> 
{
    public NoteFileItemViewModel(ILogger<NoteFileItemViewModel> logger, IUiContext uiContext, IMediaNoteItem item) : base(logger, uiContext, item)
    {
    }
}
