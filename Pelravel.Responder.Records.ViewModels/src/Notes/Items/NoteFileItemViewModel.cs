/*
 * File note item view model that adds nothing to its duration-based media base class and passes
 * the item and UI context straight through.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Records.Services.Model.Note.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class NoteFileItemViewModel : BaseDurationMediaNoteItemViewModel<IMediaNoteItem>
{
    public NoteFileItemViewModel(IMediaNoteItem item, IUiContext uiContext)
        : base(item, uiContext)
    {
    }
}
