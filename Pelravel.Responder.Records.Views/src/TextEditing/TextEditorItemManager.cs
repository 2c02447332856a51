/*
 * Keeps the editor's ItemCollection in step with a note's view-model items: one visual per note
 * item, followed by a placeholder text visual. Text edits are applied directly to a
 * TextItemVisual's Text and announced through TextChanged. Whole-item inserts and removals are
 * instead sent to the note collection, whose CollectionChanged handler inserts or removes the
 * visual at the same index and then raises CollectionChanged. This keeps visual indices equal to
 * note item indices, with the placeholder at the end. OnNoteItemsChanged has to attach a
 * collection before the item insert and remove methods are used, because they go through
 * _noteItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Records.ViewModels.Notes;
using Pelravel.Responder.Records.ViewModels.Notes.Items;
using Pelravel.Responder.Records.Views.TextEditing.Data;
using Pelravel.Responder.Records.Views.TextEditing.Models;
using Pelravel.Responder.Records.Views.TextEditing.Visuals;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using TextChange = Pelravel.Responder.Records.Views.TextEditing.Models.TextChange;

namespace Pelravel.Responder.Records.Views.TextEditing;

public class TextEditorItemManager
{
   public event EventHandler<CollectionChange> CollectionChanged;
   public event EventHandler<TextChange> TextChanged;

   private readonly ItemCollection _items;
   private INoteItemViewModelCollection _noteItems;
   /// <summary>
   /// A text visual for NoteTextItemViewModel.PlaceHolder that sits after the real item visuals. It
   /// is replaced with a new instance, not reused, whenever the items are rebuilt.
   /// </summary>
   private TextItemVisual _placeholder;

   public TextEditorItemManager(TextEditor editor)
   {
      _items = editor.Items;
      _placeholder = new TextItemVisual(NoteTextItemViewModel.PlaceHolder);
      _items.Add(_placeholder);
   }

   public IEnumerable<BaseItemVisual> VisibleItems
   {
      get { return _items.OfType<BaseItemVisual>().Where(b => b.IsVisible); }
   }

   public int ItemCount
   {
      get { return _items.Count; }
   }

   public int VisibleItemCount
   {
      // Counts all entries, minus one while the placeholder is collapsed. Example: three note
      // items whose last one is text give 4 entries with the placeholder collapsed, so 3. Math.Max
      // keeps the result at 0 when the collection has been cleared.
      get { return Math.Max(0, _placeholder.IsVisible ? _items.Count : _items.Count - 1); }
   }

   public bool IsPlaceholderOnly
   {
      // True when the collection holds a single entry, which is the case when the placeholder is
      // there with no note item visuals.
      get { return _items.Count == 1; }
   }

   public int LastVisibleIndex
   {
      // Clamped to 0 so that it stays a usable index when nothing is visible.
      get { return Math.Max(0, VisibleItemCount - 1); }
   }

   public BaseItemVisual FindVisibleItemAtIndex(int index)
   {
      if (index >= 0 && index < _items.Count)
      {
         // Entries that are not BaseItemVisual and visuals that are hidden both come back as null,
         // so callers treat them as absent.
         if (!(_items[index] is BaseItemVisual item)) return null;
         if (item.IsVisible)
         {
            return item;
         }
      }

      return null;
   }

   public BaseItemVisual FindLastVisibleItem()
   {
      // Relies on the placeholder being last. With four entries and the placeholder collapsed,
      // LastVisibleIndex is 2, which is the last note item visual.
      return (BaseItemVisual)_items[LastVisibleIndex];
   }

   public BaseItemVisual FindItemAtIndex(int index)
   {
      return index < 0 || index >= _items.Count
         ? null
         : _items[index] as BaseItemVisual;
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
      // The index has to name a visible text visual, because the result is cast to TextItemVisual.
      InsertText((TextItemVisual)FindVisibleItemAtIndex(index), offset, text);
   }

   public void InsertText(TextItemVisual textVisual, int offset, string text)
   {
      // The index is read before the edit so that the TextChange can report which item changed.
      // The reported range runs from offset to offset plus the text length; inserting "ab" at 3
      // reports 3..5.
      int index = _items.IndexOf(textVisual);
      StringBuilder sb = new StringBuilder(textVisual.Text);
      sb.Insert(offset, text);
      textVisual.Text = sb.ToString();
      TextChanged?.Invoke(this,
         new TextChange(index, TextChangeType.Insert, text, new TextRange(offset, offset + text.Length)));
   }

   public void RemoveTextAtIndex(int index, TextRange textRange)
   {
      RemoveText((TextItemVisual)FindVisibleItemAtIndex(index), textRange);
   }

   public void RemoveText(TextItemVisual textVisual, TextRange textRange)
   {
      int index = _items.IndexOf(textVisual);
      // The removed characters are captured before the builder deletes them, so the event carries
      // both the text and its range. MinOffset and Length define the span.
      string removedText = textVisual.Text.Substring(textRange.MinOffset, textRange.Length);
      StringBuilder sb = new StringBuilder(textVisual.Text);
      sb.Remove(textRange.MinOffset, textRange.Length);
      textVisual.Text = sb.ToString();
      TextChanged?.Invoke(this,
         new TextChange(index, TextChangeType.Remove, removedText, textRange));
   }

   /// <summary>
   /// Text data items become a new text note item, and every other type is passed on to
   /// InsertMedia.
   /// </summary>
   public void InsertData(int index, DataItem dataItem, NewItemEventArgs args)
   {
      if (dataItem.Type == Services.Model.Note.Items.NoteItemType.Text)
      {
         InsertText(index, dataItem.Data);
      }
      else
      {
         InsertMedia(index, dataItem, args);
      }
   }

   /// <summary>
   /// Adds a whole new text note item rather than editing an existing visual. Its visual appears
   /// later through NoteItemsOnCollectionChanged.
   /// </summary>
   public void InsertText(int index, string text)
   {
      _noteItems.InsertText(index, text);
   }

   /// <summary>
   /// The first matching type wins: MediaDataItem is checked first, then DataItem, then
   /// EvidenceDataItem. For evidence, the created note item is handed back through args.NoteItem so
   /// the caller can see what was inserted.
   /// </summary>
   public void InsertMedia(int index, IMediaDataItem media, NewItemEventArgs args)
   {
      if (media is MediaDataItem mediaData)
      {
         _noteItems.InsertMediaJsonDto(index, mediaData.Data, mediaData.EvidenceType);
      }
      else if (media is DataItem dataItem)
      {
         _noteItems.InsertText(index, dataItem.Data);
      }
      else if (media is EvidenceDataItem)
      {
         INoteItemViewModel itemViewModel = _noteItems.InsertMedia(index, args.EvidenceItem);
         args.NoteItem = itemViewModel.Item;
      }
   }

   public void RemoveItemAtIndex(int index)
   {
      _noteItems.RemoveAt(index);
   }

   public void RemoveItem(BaseItemVisual item)
   {
      // Visuals whose data item is not in the note collection are ignored, and the placeholder is
      // never removed from the notes.
      if (_noteItems.Contains(item.DataItem) && !IsPlaceholder(item))
      {
         _noteItems.Remove(item.DataItem);
      }
   }

   /// <summary>
   /// Detaches from the previous collection and cleans up all of its visuals, placeholder included.
   /// It then attaches to the new collection and builds its visuals. A Reset is raised in every
   /// case, including when newItems is null.
   /// </summary>
   public void OnNoteItemsChanged(INoteItemViewModelCollection newItems)
   {
      if (_noteItems != null)
      {
         _noteItems.CollectionChanged -= NoteItemsOnCollectionChanged;
         CleanupItems();
      }

      _noteItems = newItems;

      if (newItems != null)
      {
         newItems.CollectionChanged += NoteItemsOnCollectionChanged;
         CreateItems(newItems);
      }

      CollectionChanged?.Invoke(this, CollectionChange.Reset());
   }

   private void NoteItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
   {
      if (e.Action == NotifyCollectionChangedAction.Add)
      {
         int index = e.NewStartingIndex;
         // NewStartingIndex is used both to read the new view model and to place its visual, so
         // both collections keep the same order.
         BaseItemVisual visual = CreateItemVisual(_noteItems[index]);
         _items.Insert(index, visual);
         CollectionChanged?.Invoke(this, new CollectionChange(index, visual, TextChangeType.Insert));
      }

      if (e.Action == NotifyCollectionChangedAction.Remove)
      {
         int index = e.OldStartingIndex;
         BaseItemVisual visual = (BaseItemVisual)_items[index];
         _items.RemoveAt(index);
         // Handlers are notified before the visual is cleaned up, so they still receive an intact
         // instance.
         CollectionChanged?.Invoke(this, new CollectionChange(index, visual, TextChangeType.Remove));
         CleanupVisual(visual);
      }

      if (e.Action == NotifyCollectionChangedAction.Reset)
      {
         // A Reset clears every visual and installs a fresh placeholder, and handlers see a Reset
         // change.
         CleanupItems();
         ResetPlaceHolder();
         CollectionChanged?.Invoke(this, CollectionChange.Reset());
      }

      // Visibility is re-evaluated after every kind of change, because the type of the last note
      // item may have changed.
      UpdatePlaceholderVisibility();
   }

   private void CreateItems(INoteItemViewModelCollection newItems)
   {
      foreach (INoteItemViewModel item in newItems)
      {
         _items.Add(CreateItemVisual(item));
      }

      // ResetPlaceHolder takes out the old placeholder if it has a parent and appends a new one,
      // so the placeholder ends up after the visuals that were just created.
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
         if (_placeholder.Parent != null)
         {
            _items.Remove(_placeholder);
         }

         // The old placeholder is cleaned up and dropped even when it was not in the collection.
         // CreatePlaceHolder only builds a new one while the field is null.
         _placeholder.Cleanup();
         _placeholder = null;
      }
   }

   private void CreatePlaceHolder()
   {
      if (_placeholder == null)
      {
         _placeholder = new TextItemVisual(NoteTextItemViewModel.PlaceHolder);
         _items.Add(_placeholder);
      }
   }

   private void UpdatePlaceholderVisibility()
   {
      // Only show the placeholder if there are no items or the last item is not text
      if (_noteItems == null || _noteItems.Count == 0
                             || _noteItems[_noteItems.Count - 1].Type
                             != Services.Model.Note.Items.NoteItemType.Text)
      {
         _placeholder.Visibility = Visibility.Visible;
      }
      else
      {
         // The selection is cleared before hiding, so a collapsed placeholder keeps no selection
         // state.
         _placeholder.ClearSelection();
         _placeholder.Visibility = Visibility.Collapsed;
      }
   }

   private BaseItemVisual CreateItemVisual(INoteItemViewModel item)
   {
      if (item is NoteTextItemViewModel textItem)
      {
         return new TextItemVisual(textItem);
      }

      if (item is IMediaNoteItemViewModel mediaItem)
      {
         return new MediaItemVisual(mediaItem);
      }

      // View models that are neither text nor media cannot be shown and throw.
      throw new NotSupportedException();
   }

   private void CleanupVisual(BaseItemVisual visual)
   {
      visual.Cleanup();
   }

   private void CleanupItems()
   {
      // Each visual is cleaned up before the collection is emptied, placeholder included.
      _items.OfType<BaseItemVisual>().ForEach(CleanupVisual);
      _items.Clear();
   }
}
