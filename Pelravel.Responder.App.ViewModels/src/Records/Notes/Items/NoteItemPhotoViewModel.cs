/*
 * Note item for a photo attachment; it binds the shared evidence note item base to
 * EvidenceItemPhotoViewModel and passes logger and UI context through.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteItemPhotoViewModel : BaseEvidenceNoteItemViewModel<EvidenceItemPhotoViewModel>
{
    public NoteItemPhotoViewModel(ILogger<NoteItemPhotoViewModel> logger,
                                  IUiContext uiContext) :
        base(logger, uiContext)
    {
    }
}
