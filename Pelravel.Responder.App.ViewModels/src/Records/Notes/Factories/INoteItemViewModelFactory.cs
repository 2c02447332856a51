/*
 * Contract for turning a note item into its view model; the implementation chooses the view by
 * item kind and evidence type.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Factories
{
    public interface INoteItemViewModelFactory
    {
        INoteItemViewModel Create(INoteItem item);
    }
}
