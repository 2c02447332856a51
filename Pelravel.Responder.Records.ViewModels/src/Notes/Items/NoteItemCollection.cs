/*
 * Observable list of note item view models kept in step with a note model. Each insert method
 * first adds the item to the parent note at the given index, builds its view model through the
 * factory, and inserts it into the list at that same index. Removing an entry calls Delete on its
 * view model before taking it out. Clearing and Destroy only destroy entries that implement
 * IDestructible, and they add nothing to or remove nothing from the note.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.ViewModels.Notes.Factories;

namespace Pelravel.Responder.Records.ViewModels.Notes.Items;

public class NoteItemCollection : ObservableCollection<INoteItemViewModel>, INoteItemViewModelCollection, IDestructible
{
    private readonly INote _parent;
    private readonly INoteItemViewModelFactory _itemViewModelFactory;
    private readonly IUiContext _uiContext;

    public NoteItemCollection(INote parent, List<INoteItemViewModel> items,
        INoteItemViewModelFactory itemViewModelFactory, IUiContext uiContext)
    {
        _parent = parent;
        _itemViewModelFactory = itemViewModelFactory;
        _uiContext = uiContext;

        // The initial view models are only added to the list; nothing is added to the parent note
        // here.
        items.ForEach(Add);
    }

    protected override void RemoveItem(int index)
    {
        // Delete is called while the item is still at the index, before the base removal shifts
        // later items down.
        this[index].Delete();

        base.RemoveItem(index);
    }

    public INoteItemViewModel InsertText(int index, string text)
    {
        var textItem = _parent.AddTextItem(text, index);
        var viewModel = _itemViewModelFactory.Create(textItem);
        // The same index is passed to the note and to the list so both keep the same order; the
        // list entry is inserted only after the note call returns.
        InsertItem(index, viewModel);

        return viewModel;
    }

    public INoteItemViewModel InsertMedia(int index, IEvidenceItem media)
    {
        var mediaItem = _parent.AddMediaItem(media, index);
        var viewModel = _itemViewModelFactory.Create(mediaItem);
        InsertItem(index, viewModel);

        return viewModel;
    }

    public INoteItemViewModel InsertMediaJsonDto(int index, string mediaJsonDto, EvidenceType type)
    {
        var mediaItem = _parent.AddExistingMediaItemJsonDto(mediaJsonDto, type, index);
        var viewModel = _itemViewModelFactory.Create(mediaItem);
        InsertItem(index, viewModel);

        return viewModel;
    }

    protected override void ClearItems()
    {
        // Items are destroyed before the base clear, because after it the loop would find nothing.
        foreach (var item in this)
        {
            DestroyItem(item);
        }
        
        base.ClearItems();
    }

    private void DestroyItem(INoteItemViewModel item)
    {
        if (item is IDestructible destructible)
        {
            destructible.Destroy();
        }
    }

    public void Destroy()
    {
        // Destroy leaves every entry in the list; it only tears each one down.
        this.ForEach(DestroyItem);
    }
}
