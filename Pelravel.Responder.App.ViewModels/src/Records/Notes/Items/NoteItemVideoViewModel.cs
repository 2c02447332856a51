/*
 * Note item for a video attachment; it binds the shared evidence note item base to
 * EvidenceItemVideoViewModel and passes logger and UI context through.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteItemVideoViewModel : BaseEvidenceNoteItemViewModel<EvidenceItemVideoViewModel>
{
    public NoteItemVideoViewModel(ILogger<NoteItemVideoViewModel> logger,
                                  IUiContext uiContext) :
        base(logger, uiContext)
    {
    }
}
