using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes.Factories
{
    /// <summary>
    /// A service to create new <see cref="INoteItemViewModel" /> classes.
    /// </summary>
    public interface INoteItemViewModelFactory
    {
        /// <summary>
        /// Create a new <see cref="INoteItemViewModel"/> for the given INoteItem.
        /// </summary>
        /// <param name="item">The NoteItem to create the view model for.</param>
        /// <returns>An initialized NoteItemViewModel</returns>
        INoteItemViewModel Create(INoteItem item);
    }
}
