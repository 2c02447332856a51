using System;
using System.ComponentModel;
using Pelravel.Responder.Records.ViewModels.Notes.Items;

namespace Pelravel.Responder.Records.ViewModels.Notes
{
    public interface IEditableNoteViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Invoked when a media item should be added at the given position (e.g. Gallery item).
        /// </summary>
        event EventHandler<NewItemEventArgs> AddItemAtPosition;

        /// <summary>
        /// Invoked when items are added/removed from the Note (e.g. Gallery items)
        /// </summary>
        event EventHandler OnItemsChanged;

        /// <summary>
        /// Note items for this note viewmodel
        /// </summary>
        INoteItemViewModelCollection NoteItemViewModels { get; }

        /// <summary>
        /// Indicate the NoteViewModel being edited.
        /// </summary>
        /// <param name="edit">A callback used to update the NoteViewModel.</param>
        void Edit(Action edit);
    }
}
