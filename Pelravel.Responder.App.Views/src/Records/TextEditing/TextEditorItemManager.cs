/*
 * Keeps the editor's ItemCollection of visuals in step with the note's item view models: one
 * visual per note item, in the same order, followed by a trailing placeholder text visual.
 * Structural edits go one way. Insert and remove requests go to the note collection, and its
 * CollectionChanged handler then adds or removes the matching visual at the same index and raises
 * CollectionChanged. Text edits change a text visual's Text in place and raise TextChanged with
 * the item index and range. OnNoteItemsChanged must attach a collection before the data-level
 * insert and remove methods are called, because they use _noteItems directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.Views.Records.TextEditing.Data;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;
using Pelravel.Responder.App.Views.Records.TextEditing.Visuals;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using TextChange = Pelravel.Responder.App.Views.Records.TextEditing.Models.TextChange;

namespace Pelravel.Responder.App.Views.Records.TextEditing;

public class TextEditorItemManager
{
    private readonly ItemCollection _items;
    private INoteItemViewModelCollection _noteItems;
    /// <summary>
    /// The empty text visual for typing after media. It is shown only when the note is empty or
    /// ends with a non-text item, and it is replaced rather than reused on every reset.
    /// </summary>
    private TextItemVisual _placeholder;

    public event EventHandler<CollectionChange> CollectionChanged;
    public event EventHandler<TextChange> TextChanged;

    public TextEditorItemManager(TextEditor editor)
    {
        _items = editor.Items;

        _placeholder = new TextItemVisual(NoteItemTextViewModel.PlaceHolder);
        _items.Add(_placeholder);
    }

    public IEnumerable<BaseItemVisual> VisibleItems => _items.OfType<BaseItemVisual>().Where(x => x.IsVisible);
    public int ItemCount => _items.Count;
    /// <summary>
    /// Counts every item when the placeholder shows and all but one when it is hidden. For example,
    /// three note visuals plus a hidden placeholder give 4 - 1 = 3. Math.Max keeps the result at
    /// zero for an empty collection.
    /// </summary>
    public int VisibleItemCount => Math.Max(0, _placeholder.IsVisible ? _items.Count : _items.Count - 1);
    /// <summary>
    /// Counts items without checking visibility, so a single item is taken to be the placeholder
    /// alone.
    /// </summary>
    public bool IsPlaceholderOnly => _items.Count == 1;
    /// <summary>
    /// Resolves to the last note visual when the placeholder is hidden, because the placeholder is
    /// always last; it is 0 when nothing is visible.
    /// </summary>
    public int LastVisibleIndex => Math.Max(0, VisibleItemCount - 1);

    public BaseItemVisual FindVisibleItemAtIndex(int index)
    {
        // Returns null for an index out of range, a non-visual item, or a collapsed item such as a
        // hidden placeholder.
        if (index >= 0 && index < _items.Count)
        {
            var item = _items[index] as BaseItemVisual;
            if (item is { IsVisible: true })
                return item;
        }

        return null;
    }

    public BaseItemVisual FindLastVisibleItem()
    {
        // Relies on the placeholder being last, so this lands on the placeholder when it shows and
        // on the last note visual otherwise.
        return (BaseItemVisual)_items[LastVisibleIndex];
    }

    public BaseItemVisual FindItemAtIndex(int index)
    {
        if (index < 0 || index >= _items.Count)
        {
            return null;
        }

        return _items[index] as BaseItemVisual;
    }

    public int IndexOf(BaseItemVisual item)
    {
        return _items.IndexOf(item);
    }

    public bool IsPlaceholder(BaseItemVisual item)
    {
        return Equals(item, _placeholder);
    }


    public void InsertTextAtIndex(int index, int offset, string text)
    {
        // Precondition: the item at this index must be a visible text visual.
        InsertText((TextItemVisual)FindVisibleItemAtIndex(index), offset, text);
    }

    public void InsertText(TextItemVisual textVisual, int offset, string text)
    {
        var index = _items.IndexOf(textVisual);

        var builder = new System.Text.StringBuilder(textVisual.Text);
        builder.Insert(offset, text);
        textVisual.Text = builder.ToString();

        // The reported range spans the inserted text. For example, inserting "ab" at offset 3 of
        // "hello" gives "helablo" and the range 3 to 5.
        var newSkipOffset = offset + text.Length;
        TextChanged?.Invoke(this, new TextChange(index, TextChangeType.Insert, text, new TextRange(offset, newSkipOffset)));
    }

    public void RemoveTextAtIndex(int index, TextRange textRange)
    {
        RemoveText((TextItemVisual)FindVisibleItemAtIndex(index), textRange);
    }

    public void RemoveText(TextItemVisual textVisual, TextRange textRange)
    {
        var index = _items.IndexOf(textVisual);
        // The removed text is captured before the edit so the event can report what was taken out.
        var removedText = textVisual.Text.Substring(textRange.MinOffset, textRange.Length);

        var builder = new System.Text.StringBuilder(textVisual.Text);
        builder.Remove(textRange.MinOffset, textRange.Length);
        textVisual.Text = builder.ToString();

        TextChanged?.Invoke(this, new TextChange(index, TextChangeType.Remove, removedText, textRange));
    }

    public void InsertData(int index, DataItem dataItem, NewItemEventArgs args)
    {
        if (dataItem.Type == NoteItemType.Text)
        {
            InsertText(index, dataItem.Data);
        }
        else
        {
            InsertMedia(index, dataItem, args);
        }
    }

    /// <summary>
    /// Only the note collection is changed here; the matching visual appears later through
    /// NoteItemsOnCollectionChanged at the same index.
    /// </summary>
    public void InsertText(int index, string text)
    {
        _noteItems.InsertText(index, text);
    }

    public void InsertMedia(int index, IMediaDataItem media, NewItemEventArgs args)
    {
        // The type checks run in order, so an object that matches several types takes the first
        // branch, and an object that matches none is ignored.
        if (media is MediaDataItem evidenceDataItem)
        {
            _noteItems.InsertMediaJsonDto(index, evidenceDataItem.Data, evidenceDataItem.EvidenceType);
        }
        else if (media is DataItem dataItem)
        {
            _noteItems.InsertText(index, dataItem.Data);
        }
        else if (media is EvidenceDataItem)
        {
            var noteItem = _noteItems.InsertMedia(index, args.EvidenceItem);
            // Only this branch writes the created note item back to args, so callers can read
            // args.NoteItem only after an evidence insert.
            args.NoteItem = noteItem.Item;
        }
    }

    public void RemoveItemAtIndex(int index)
    {
        _noteItems.RemoveAt(index);
    }

    public void RemoveItem(BaseItemVisual item)
    {
        // Skips the placeholder and any visual whose data item is not in the note. The visual
        // itself is removed later by the collection handler.
        if (_noteItems.Contains(item.DataItem) && !IsPlaceholder(item))
        {
            _noteItems.Remove(item.DataItem);
        }
    }

    public void OnNoteItemsChanged(INoteItemViewModelCollection newItems)
    {
        // Detaches from the old collection before clearing the visuals so no late notification
        // touches the cleared items.
        if (_noteItems != null)
        {
            _noteItems.CollectionChanged -= NoteItemsOnCollectionChanged;

            CleanupItems();
        }

        _noteItems = newItems;

        if (newItems != null)
        {
            newItems.CollectionChanged += NoteItemsOnCollectionChanged;

            // With a null collection nothing is rebuilt, which leaves the editor with no items at
            // all, placeholder included; a Reset is still raised.
            CreateItems(newItems);
        }

        CollectionChanged?.Invoke(this, CollectionChange.Reset());
    }

    /// <summary>
    /// Handles Add, Remove and Reset, using the note's index directly as the visual index, which
    /// works because the placeholder always sits after every note visual. Placeholder visibility is
    /// re-evaluated after every notification.
    /// </summary>
    private void NoteItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (e.Action == NotifyCollectionChangedAction.Add)
        {
            var index = e.NewStartingIndex;
            // Only the single item at NewStartingIndex gets a visual, and it is read from the note
            // collection rather than from the event args.
            var visual = CreateItemVisual(_noteItems[index]);

            _items.Insert(index, visual);

            CollectionChanged?.Invoke(this, new CollectionChange(index, visual, TextChangeType.Insert));
        }

        if (e.Action == NotifyCollectionChangedAction.Remove)
        {
            var index = e.OldStartingIndex;
            var visual = (BaseItemVisual)_items[index];

            _items.RemoveAt(index);

            // The event is raised before Cleanup so listeners still receive an intact visual.
            CollectionChanged?.Invoke(this, new CollectionChange(index, visual, TextChangeType.Remove));

            CleanupVisual(visual);
        }

        if (e.Action == NotifyCollectionChangedAction.Reset)
        {
            // No note visuals are recreated here, so the two collections stay aligned only when
            // the reset leaves the note empty.
            CleanupItems();
            ResetPlaceHolder();

            CollectionChanged?.Invoke(this, CollectionChange.Reset());
        }

        UpdatePlaceholderVisibility();
    }

    private void CreateItems(INoteItemViewModelCollection newItems)
    {
        foreach (var dataItem in newItems)
        {
            var visual = CreateItemVisual(dataItem);

            _items.Add(visual);
        }

        // CreateItems appends the note visuals after the existing placeholder, so the placeholder
        // is removed and re-added to move it back to the end.
        ResetPlaceHolder();
    }

    private void ResetPlaceHolder()
    {
        RemovePlaceHolder();
        CreatePlaceHolder();

        UpdatePlaceholderVisibility();
    }

    private void RemovePlaceHolder()
    {
        if (_placeholder != null)
        {
            // The placeholder is removed only while it is still attached; after CleanupItems has
            // cleared the collection it only needs its own cleanup.
            if (_placeholder.Parent != null)
            {
                _items.Remove(_placeholder);
            }

            _placeholder.Cleanup();
            _placeholder = null;
        }
    }

    private void CreatePlaceHolder()
    {
        if (_placeholder == null)
        {
            _placeholder = new TextItemVisual(NoteItemTextViewModel.PlaceHolder);

            _items.Add(_placeholder);
        }
    }

    private void UpdatePlaceholderVisibility()
    {
        // Examples: an empty note or a note ending [text, image] shows the placeholder, while one
        // ending [image, text] hides it because the last text item already takes typing.
        var showPlaceholder = _noteItems == null || _noteItems.Count == 0
                              || _noteItems[_noteItems.Count - 1].Type != NoteItemType.Text;

        if (!showPlaceholder)
        {
            // The selection is cleared first so no selection is left on a collapsed item.
            _placeholder.ClearSelection();
            _placeholder.Visibility = System.Windows.Visibility.Collapsed;
            return;
        }

        _placeholder.Visibility = System.Windows.Visibility.Visible;
    }

    private BaseItemVisual CreateItemVisual(INoteItemViewModel item)
    {
        if (item is INoteTextItemViewModel textItemViewModel)
        {
            return new TextItemVisual(textItemViewModel);
        }
        if (item is IEvidenceNoteItemViewModel evidenceItemViewModel)
        {
            return new MediaItemVisual(evidenceItemViewModel);
        }

        // Any other view model type throws, which aborts either the single add or the whole build.
        throw new NotSupportedException();
    }

    private void CleanupVisual(BaseItemVisual visual)
    {
        visual.Cleanup();
    }

    private void CleanupItems()
    {
        // Every visual, placeholder included, is cleaned before the collection is emptied.
        _items.OfType<BaseItemVisual>().ForEach(CleanupVisual);
        _items.Clear();
    }
}
