/*
 * Note item for an audio attachment; it binds the shared evidence note item base to
 * EvidenceItemAudioViewModel and passes logger and UI context through.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteItemAudioViewModel : BaseEvidenceNoteItemViewModel<EvidenceItemAudioViewModel>
{
    public NoteItemAudioViewModel(ILogger<NoteItemAudioViewModel> logger,
                                  IUiContext uiContext) :
        base(logger, uiContext)
    {
    }
}
