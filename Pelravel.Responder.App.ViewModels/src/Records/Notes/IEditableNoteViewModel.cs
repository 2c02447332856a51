/*
 * Editable note contract. It exposes the ordered items and events for positional insertion and for
 * item changes. Edit receives the change as a delegate.
 */
using System;
using System.ComponentModel;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public interface IEditableNoteViewModel : INotifyPropertyChanged
{
    event EventHandler<NewItemEventArgs> AddItemAtPosition;
    event EventHandler OnItemsChanged;
    INoteItemViewModelCollection NoteItemViewModels { get; }

    void Edit(Action edit);
}
