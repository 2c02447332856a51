/*
 * Note item used for File, VideoThumbnail and PdfFile attachments (see
 * CreateEvidenceNoteItemViewModel), binding the evidence note item base to
 * EvidenceItemFileViewModel.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteItemFileViewModel : BaseEvidenceNoteItemViewModel<EvidenceItemFileViewModel>
{
    public NoteItemFileViewModel(ILogger<NoteItemFileViewModel> logger,
                                 IUiContext uiContext) :
        base(logger, uiContext)
    {
    }
}
