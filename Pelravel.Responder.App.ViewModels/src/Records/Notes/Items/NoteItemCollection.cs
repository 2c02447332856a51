/*
 * Observable list of view models for a note's items, kept in the same order as the note model.
 * Initialize wraps each existing model item. The Insert methods first add to the note at an index
 * and then insert the new view model at that same index. Removing an entry deletes the item, while
 * clearing the list or calling Destroy only destroys the view models. The media collection is
 * built lazily for the same note and is destroyed with the list only if it was ever created.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public class NoteItemCollection : ObservableCollection<INoteItemViewModel>,
                           INoteItemViewModelCollection,
                           IParameterizedViewModel<INote>,
                           IDestructible
{
    private readonly IUiContext _uiContext;
    private EvidenceItemCollection _media;

    public NoteItemCollection(IUiContext uiContext)
    {
        _uiContext = uiContext;
    }

    public INote Parent { get; private set; }

    public void Initialize(INote model)
    {
        Parent = model;
        // Order follows Items.Values. Initialize must run before the Insert methods or Media,
        // since they all use Parent.
        foreach (var modelItem in model.Items.Values)
        {
            var itemViewModel = _uiContext.CreateNoteItemViewModel(modelItem);
            Add(itemViewModel);
        }
    }

    /// <summary>
    /// Created on first access only, which is why Destroy tolerates it still being null.
    /// </summary>
    public EvidenceItemCollection Media => _media ??= CreateMediaCollection();

    protected override void RemoveItem(int index)
    {
        // Delete is called before the entry leaves the list, so removal through the collection is
        // also how an item is deleted. ClearItems, by contrast, only destroys.
        this[index].Delete();
        base.RemoveItem(index);
    }

    public INoteItemViewModel InsertText(int index,
                                         string text)
    {
        // The model is changed first, then the view model goes in at the same index. For example,
        // inserting at 2 makes the new text item third in both the note and this list.
        var textItem = Parent.AddTextItem(text, index);
        var itemViewModel = _uiContext.CreateNoteItemViewModel(textItem);
        InsertItem(index, itemViewModel);

        return itemViewModel;
    }

    public INoteItemViewModel InsertMedia(int index,
                                          IEvidenceItem media)
    {
        var mediaItem = Parent.AddMediaItem(media, index);
        var itemViewModel = _uiContext.CreateNoteItemViewModel(mediaItem);
        InsertItem(index, itemViewModel);

        return itemViewModel;
    }

    public INoteItemViewModel InsertMediaJsonDto(int index,
                                    string mediaJsonDto,
                                    EvidenceType type)
    {
        var mediaItem = Parent.AddExistingMediaItemJsonDto(mediaJsonDto, type, index);
        var itemViewModel = _uiContext.CreateNoteItemViewModel(mediaItem);
        InsertItem(index, itemViewModel);

        return itemViewModel;
    }

    protected override void ClearItems()
    {
        // Each item is destroyed but not deleted, so clearing the list leaves the note's items
        // alone.
        foreach (var item in this)
        {
            DestroyItem(item);
        }

        base.ClearItems();
    }

    private EvidenceItemCollection CreateMediaCollection()
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<EvidenceItemCollection, INote>(Parent);
    }

    private void DestroyItem(INoteItemViewModel item)
    {
        item?.Destroy();
    }

    public void Destroy()
    {
        this.ForEach(DestroyItem);

        _media?.Destroy();
    }
}
