/*
 * Hosts an editable note as a vertical list of item visuals (text blocks and media items), where
 * every position is a TextOffset made of an item index and a character offset inside that item.
 * Keyboard, mouse, command, clipboard and screen-reader input all end up in the Edit* wrappers,
 * which run the change inside the note's Edit callback and a single undo record. Those wrappers
 * call the Add, Delete and Insert helpers, which change visuals through the item manager and then
 * place the caret through the selection manager. A new Note unhooks the old one, rebuilds the
 * visuals and moves the caret to the end. Scrolling is kept in step both ways between the
 * VerticalScrollOffset property and the template's PART_ScrollViewer.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.App.ViewModels.Records.Notes.Clipboard;
using Pelravel.Responder.App.Views.Records.TextEditing.Data;
using Pelravel.Responder.App.Views.Records.TextEditing.Extensions;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;
using Pelravel.Responder.App.Views.Records.TextEditing.Visuals;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.Views.Records.TextEditing
{
    /// <summary>
    /// Implements IValueProvider so screen readers read the whole note as plain text through Value
    /// and replace the current selection through SetValue. The item, selection, key and undo
    /// managers are created per instance, and all of them work on the same item list.
    /// </summary>
    [Localizability(LocalizationCategory.Text)]
    public class TextEditor : ItemsControl, IValueProvider
    {
        /// <summary>The media width.</summary>
        public const double MediaWidth = 164.0;

        /// <summary>The media height.</summary>
        public const double MediaHeight = 164.0;

        /// <summary>The media gallery height.</summary>
        public const double MediaGalleryHeight = 194.0;

        #region Overrides of FrameworkElement

        /// <summary>
        /// Builds the automation peer for this element.
        /// </summary>
        /// <returns>
        /// The <see cref="System.Windows.Automation.Peers.AutomationPeer"/> for this element.
        /// </returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // The peer is given the shared item manager as well as the control itself.
            return new TextEditorAutomationPeer(this, _itemManager);
        }

        #endregion

        #region Overrides of ItemsControl

        /// <summary>
        /// Determines if the specific item is (or is eligible to be) its own container.
        /// </summary>
        /// <param name="item">The item to check.</param>
        /// <returns>True if the item is (or is eligible to be) its own container; otherwise, false.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Visuals added by the item manager are used directly as their own containers, so WPF
            // does not wrap them. Any other object would get the default container.
            return item is BaseItemVisual;
        }

        #endregion

        #region command bindings

        private void CanRedo(object sender, CanExecuteRoutedEventArgs e)
        {
            // WPF queries this again on input, so undo and redo availability follows the undo
            // manager without explicit notification.
            e.CanExecute = _undoManager.CanRedo;
        }

        private void CanUndo(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _undoManager.CanUndo;
        }

        private void OnRedo(object sender, ExecutedRoutedEventArgs e)
        {
            _undoManager.Redo();
        }

        private void OnUndo(object sender, ExecutedRoutedEventArgs e)
        {
            _undoManager.Undo();
        }

        private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Shared by Copy and Cut. Both need a clipboard manager and a selection range with
            // length.
            e.CanExecute = (ClipboardManager is not null) && _selectionManager.Selection.Range.HasLength;
        }

        private void CanPaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Either clipboard format enables Paste. OnPaste prefers note data when both are
            // present.
            e.CanExecute = (ClipboardManager is not null) && (ClipboardManager.ContainsText() || ClipboardManager.ContainsNoteData());
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command only acts on a real selection. The caret-only case is handled by the
            // internal OnDelete overload, which extends the range to the next edit offset.
            e.CanExecute = _selectionManager.Selection.Range.HasLength;
        }

        private void OnDelete(object sender, ExecutedRoutedEventArgs e)
        {
            // Goes through the Edit wrapper, so the deletion is a single undo step.
            EditDeleteTextAtRange(_selectionManager.Selection.Range);
        }

        private void OnCut(object sender, ExecutedRoutedEventArgs e)
        {
            // Copy has to run before the delete, because deleting moves the caret and collapses
            // the selection that copy reads.
            OnCopy(sender, e);
            EditDeleteTextAtRange(_selectionManager.Selection.Range);
        }

        private void OnCopy(object sender, ExecutedRoutedEventArgs e)
        {
            if (_selectionManager.Selection.HasLength)
            {
                // Each item touched by the selection becomes a data model of just its covered
                // part, so a partly selected text item yields only the selected characters.
                var dataItems = GetDataItemsInRange(_selectionManager.Selection.Range);
                if (dataItems.Any())
                {
                    // Plain text is stored next to the note data, so targets that only take text
                    // still get the text items joined by newlines. Media adds nothing to that
                    // text.
                    var text = GetTextFromDataItems(dataItems);
                    ClipboardManager.SetNoteData(dataItems, text);
                }
            }
        }

        private void OnPaste(object sender, ExecutedRoutedEventArgs e)
        {
            if (ClipboardManager.ContainsNoteData())
            {
                // Note data keeps media items, so copying and pasting within the editor restores
                // media as well as text. The pasted list replaces the current selection as one
                // undo step.
                var dataItems = ClipboardManager.GetNoteData<List<DataItem>>();
                EditAddItemsAtRange(_selectionManager.Selection.Range, dataItems);
            }
            else if (ClipboardManager.ContainsText())
            {
                // Plain text from elsewhere goes through the same path as typing and replaces the
                // selection.
                var text = ClipboardManager.GetText();
                EditAddTextAtRange(_selectionManager.Selection.Range, text);
            }
        }

        #endregion

        private void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Mirrors user scrolling into the dependency property. The equality check in
            // ScrollToVerticalOffset then stops this write-back from scheduling another scroll.
            VerticalScrollOffset = _scrollViewer.VerticalOffset;
        }

        private static void OnNoteChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextEditor textEditor)
            {
                // The static callback only forwards to the instance handler with typed old and new
                // values, either of which may be null.
                textEditor.OnNoteChanged((IEditableNoteViewModel)e.OldValue, (IEditableNoteViewModel)e.NewValue);
            }
        }

        private void OnNoteChanged(IEditableNoteViewModel oldValue, IEditableNoteViewModel newValue)
        {
            // The old note is unhooked before the new one is hooked, so events from a replaced
            // note no longer reach this editor.
            UnHookNoteChanges(oldValue);
            HookNoteChanges(newValue);
            // Visuals are rebuilt from the new note's item view models. A null note passes null
            // here.
            _itemManager.OnNoteItemsChanged(newValue?.NoteItemViewModels);
            if (Note is not null)
            {
                // The caret starts at the end of the new note but is not scrolled into view, so
                // the scroll position set for the note is kept.
                _selectionManager.UpdateWithoutScrollingCaret(() =>
                {
                    _selectionManager.MoveCaretToNoteEnd();
                });
            }
        }

        private void UnHookNoteChanges(IEditableNoteViewModel note)
        {
            if (note is not null)
            {
                // Must mirror HookNoteChanges exactly, otherwise a replaced note keeps calling
                // into this editor.
                note.AddItemAtPosition -= NoteOnAddItemAtPosition;
                note.OnItemsChanged -= NoteOnOnItemsChanged;
            }
        }

        private void HookNoteChanges(IEditableNoteViewModel note)
        {
            if (note is not null)
            {
                note.AddItemAtPosition += NoteOnAddItemAtPosition;
                note.OnItemsChanged += NoteOnOnItemsChanged;
            }
        }

        private void NoteOnAddItemAtPosition(object sender, NewItemEventArgs args)
        {
            // The note asks for an evidence item to be placed.
            EditAddMediaAtPosition(args);
        }

        private void EditAddMediaAtPosition(NewItemEventArgs args)
        {
            // Runs inside the note's Edit callback but not through the Edit wrapper, so no undo
            // record is started for this insertion.
            Note?.Edit(() => AddMediaAtPosition(args));
        }

        private void AddMediaAtPosition(NewItemEventArgs args)
        {
            // The media goes at the caret's item, not at a position taken from args. If no visible
            // item exists at the caret index, nothing is inserted.
            var visual = _itemManager.FindVisibleItemAtIndex(_selectionManager.Caret.Index);
            if (visual is not null)
            {
                // The selection is cleared first, so the insert replaces nothing and lands at the
                // caret alone.
                _selectionManager.ClearSelection();
                InsertMediaAtVisual(visual, _selectionManager.Caret, new EvidenceDataItem { EvidenceItem = args.EvidenceItem }, args);
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            // Guards notifications raised before the constructor has assigned the item manager.
            if (_itemManager is not null)
            {
                // The watermark is shown only while the list holds nothing but the placeholder
                // item, and it is recomputed on every Items change.
                WatermarkVisible = _itemManager.IsPlaceholderOnly ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void NoteOnOnItemsChanged(object sender, EventArgs e)
        {
            // Any bulk change in the note rebuilds the visuals from its current item view models.
            _itemManager.OnNoteItemsChanged(Note?.NoteItemViewModels);
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            // Right-clicking outside the current selection moves the caret (or selects the clicked
            // media) first, so the menu's commands act on what was clicked.
            UpdateSelectionAtPosition(Mouse.GetPosition(this));
            base.OnContextMenuOpening(e);
            // Focus is taken back so the menu's routed commands find this control's command
            // bindings.
            Focus();
        }

        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            base.OnContextMenuClosing(e);
            // Returns keyboard focus after the menu closes, so typing continues here.
            Focus();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // The property is registered as inherited, so every visual below this control reads
            // the same focus state.
            HasKeyboardFocus = true;
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            HasKeyboardFocus = false;
        }

        #region Overrides of UIElement

        /// <summary>
        /// Invoked when an unhandled <see cref="E:System.Windows.Input.Keyboard.TextInput"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.TextCompositionEventArgs"/> that contains the event data.</param>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            // Empty compositions, such as a dead key on its own, and input already handled
            // elsewhere are ignored.
            if (e.Handled || e.Text.Length == 0)
            {
                return;
            }

            // Enter arrives as a carriage return and is stored as "\n", the same separator that
            // MergeText and the clipboard text use. Typed text replaces any selection as one undo
            // step.
            EditAddTextAtRange(_selectionManager.Selection.Range, (e.Text == "\r") ? "\n" : e.Text);
            e.Handled = true;
            base.OnTextInput(e);
        }

        /// <summary>
        /// Invoked when an unhandled <see cref="System.Windows.Input.Keyboard.PreviewKeyDown"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> that contains the event data.</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Keys reach the key press handler in the tunneling phase, before any item visual
            // below sees them.
            _keyPressHandler.OnPreviewKeyDown(e);
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Is needed for backspaces for mediaItems, otherwise when the next event fires the mediaItem will not yet be removed
        /// </summary>
        internal void OnBackspace()
        {
            TextOffsetRange textRange;
            if (_selectionManager.Selection.HasLength) {
                textRange = _selectionManager.Selection.Range;
            } else {
                // With no selection, the range runs from the previous offset up to the caret.
                TextOffset minOffset = _selectionManager.FindPreviousOffset(_selectionManager.Caret);
                TextOffset maxOffset = _selectionManager.Caret;
                // When the caret is at the start of a text item whose first character is a
                // newline, the range is widened to also take that newline. Example: caret (3,0) in
                // text "\nabc" sets the max to the next offset after the caret, so the leading
                // newline is removed together with whatever lies before it.
                if (maxOffset.Offset == 0) {
                    TextItemVisual visual = _itemManager.FindVisibleItemAtIndex(maxOffset.Index) as TextItemVisual;
                    // The length check keeps the character lookup inside the text when the item is
                    // empty.
                    if (visual is not null && maxOffset.Offset < visual.Length && visual.Text[maxOffset.Offset].IsNewlineChar())
                    {
                        maxOffset = _selectionManager.FindNextOffset(_selectionManager.Caret);
                    }
                }
                textRange = new TextOffsetRange(minOffset, maxOffset);
            }
            EditDeleteTextAtRange(textRange);
        }

        /// <summary>
        /// Is needed for deletes for mediaItems, otherwise when the next event fires the mediaItem will not yet be removed
        /// </summary>
        internal void OnDelete()
        {
            TextOffsetRange textRange;
            if (_selectionManager.Selection.HasLength)
            {
                textRange = _selectionManager.Selection.Range;
            }
            else
            {
                // Without a selection, Delete takes the span from the caret to the next edit
                // offset, not the next caret offset that Backspace uses.
                TextOffset maxOffset = _selectionManager.FindNextEditOffset(_selectionManager.Caret);
                textRange = new TextOffsetRange(_selectionManager.Caret, maxOffset);
            }
            EditDeleteTextAtRange(textRange);
        }

        /// <summary>
        /// Is needed for deletes of selection for mediaItems, otherwise when the next event fires the mediaItem will not yet be removed
        /// </summary>
        internal void OnDeleteSelection()
        {
            // With an empty selection, DeleteTextAtRange deletes nothing and only takes focus.
            EditDeleteTextAtRange(_selectionManager.Selection.Range);
        }

        /// <summary>
        /// Invoked when an unhandled <see cref="E:System.Windows.Controls.Control.PreviewMouseDoubleClick"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs"/> that contains the event data.</param>
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDoubleClick(e);
            if (!e.Handled)
            {
                // Handled is set only when a word was found, so double-clicks that select nothing
                // keep routing.
                e.Handled = _selectionManager.SelectWordAtPosition(e.GetPosition(this));
            }
        }

        /// <summary>
        /// Invoked when an unhandled <see cref="E:System.Windows.UIElement.PreviewMouseDown"/> attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The <see cref="T:System.Windows.Input.MouseButtonEventArgs"/> that contains the event data.</param>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // Taking focus in the preview phase means a click on any child visual still sends
            // keyboard input to the editor.
            Focus();
        }

        private void UpdateSelectionAtPosition(Point position)
        {
            var textOffset = _selectionManager.FindTextOffsetAtPosition(position);
            // A click inside the current selection leaves it alone, so right-clicking a selection
            // and choosing Copy still copies all of it.
            if (!textOffset.IntersectRange(_selectionManager.Selection.Range))
            {
                var visual = _selectionManager.FindItemAtOffset(textOffset);
                if (visual is not null)
                {
                    if (visual is MediaItemVisual storageVisual)
                    {
                        var index = _itemManager.IndexOf(storageVisual);
                        // A clicked media item is selected whole, from offset 0 to its Length, so
                        // commands treat it as one unit.
                        _selectionManager.Selection = new SelectionRange(new TextOffset(index, 0), new TextOffset(index, visual.Length));
                    }
                    else
                    {
                        // A click on text collapses the selection to a caret at the click point.
                        // If no item is found there, the selection stays as it was.
                        _selectionManager.Selection = new SelectionRange(textOffset, textOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Called by Note Panel
        /// </summary>
        /// <param name="e"></param>
        internal void OnPanelMouseDown(MouseButtonEventArgs e)
        {
            // A null item means the offset is worked out from the pointer position relative to the
            // whole editor.
            StartDragSelect(null, e);
        }

        /// <summary>
        /// Called by Data Item 
        /// </summary>
        /// <param name="e"></param>
        internal void OnItemMouseDown(BaseItemVisual item, MouseButtonEventArgs e)
        {
            // Passing the item lets the offset be measured in that item's own coordinates.
            StartDragSelect(item, e);
        }

        private void StartDragSelect(BaseItemVisual item, MouseButtonEventArgs e)
        {
            Focus();

            // Clicks already handled by a child do not start a drag.
            if (!e.Handled)
            {
                // Capturing the mouse keeps move and up events coming to the editor even when the
                // pointer leaves it. If capture is already held or fails, nothing starts and the
                // event stays unhandled.
                if (!IsMouseCaptured && CaptureMouse())
                {
                    // start to drag-select
                    _isDragSelecting = true;
                    TextOffset textOffset = (item is not null)
                        ? _selectionManager.FindOffsetFromPosition(item, e.GetPosition(item))
                        : _selectionManager.FindOffsetFromPosition(e.GetPosition(this));
                    if (textOffset.IsValid)
                    {
                        // The caret is placed at the press point, which becomes the anchor for the
                        // drag selection.
                        _selectionManager.Caret = textOffset;
                        StartDragTimer();
                    }
                    else
                    {
                        // Releasing capture raises LostMouseCapture, which clears _isDragSelecting
                        // again.
                        ReleaseMouseCapture();
                    }
                    // Handled in both branches, so the press does not travel further once capture
                    // was taken.
                    e.Handled = true;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // The selection is extended only while capture is held, the left button is down and a
            // drag was started here.
            if (IsMouseCaptured && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (_isDragSelecting)
                {
                    Point point = e.GetPosition(this);
                    TextOffset textOffset = _selectionManager.FindTextOffsetAtPosition(point);
                    // Invalid offsets, such as points off any item, are skipped, so the selection
                    // keeps its last valid end.
                    if (textOffset.IsValid)
                    {
                        _selectionManager.UpdateSelection(textOffset, true);
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            // Releasing capture raises LostMouseCapture, where the drag selection is finished.
            ReleaseMouseCapture();
        }

        protected override void OnLostMouseCapture(MouseEventArgs e)
        {
            base.OnLostMouseCapture(e);
            // Also runs when capture is lost for reasons other than a mouse up, so the drag always
            // ends and the timer always stops.
            if (_isDragSelecting)
            {
                _isDragSelecting = false;
                TextOffset textOffset = _selectionManager.FindTextOffsetAtPosition(e.GetPosition(this));
                _selectionManager.UpdateSelection(textOffset, true);
                StopDragTimer();
            }
        }

        private void StartDragTimer()
        {
            // The timer only runs during a drag. Started any other time, its ticks would keep
            // changing the selection.
            if (_isDragSelecting)
            {
                // Ticks every 400 ms at Background priority and updates the selection even when
                // the mouse does not move.
                _dragTimer.Start();
            }
        }

        private void StopDragTimer()
        {
            _dragTimer.Stop();
        }

        private void DragTimerOnTick(object sender, EventArgs e)
        {
            // Mouse.GetPosition still reports positions outside the control while capture is held.
            Point point = Mouse.GetPosition(this);
            TextOffset textOffset = _selectionManager.FindTextOffsetAtPosition(point);
            _selectionManager.UpdateSelection(textOffset, true);
        }

        #endregion

        // editing methods

        private void Edit(Action editAction)
        {
            // Every user edit runs inside the note's Edit callback and one undo record. A compound
            // edit, such as deleting the selection and then inserting, therefore undoes in one
            // step. While Note is null nothing runs at all.
            Note?.Edit(() =>
            {
                // The record has to start before the action and end after it, so the undo manager
                // sees every item change made by the action.
                _undoManager.StartRecord();
                editAction();
                _undoManager.EndRecord();
            });
        }

        private void EditAddItemsAtRange(TextOffsetRange range, List<DataItem> items)
        {
            Edit(()=>AddItemsAtRange(range,items));
        }

        private void AddItemsAtRange(TextOffsetRange range, List<DataItem> items)
        {
            // An invalid range leaves the note untouched and focus unchanged.
            if (!range.IsValid)
            {
                return;
            }

            // The selection is removed first, and the caret it leaves behind is where the first
            // item goes.
            DeleteTextAtRange(range);
            foreach (var item in items)
            {
                // The visual is looked up again for each item, because every insert moves the
                // caret and can shift item indices. This keeps the pasted items in order.
                var visual = _itemManager.FindVisibleItemAtIndex(_selectionManager.Caret.Index);
                if (item.Type == NoteItemType.Text)
                {
                    // A null visual matches neither type in the Insert helpers, so that item is
                    // skipped.
                    InsertTextAtVisual(visual, _selectionManager.Caret, item.Data);
                }
                else
                {
                    InsertMediaAtVisual(visual, _selectionManager.Caret, item, NewItemEventArgs.Empty);
                }
            }
            Focus();
        }

        private void EditAddTextAtRange(TextOffsetRange range, string text)
        {
            Edit(() => AddTextAtRange(range, text));
        }

        private void AddTextAtRange(TextOffsetRange range, string text)
        {
            if (!range.IsValid)
            {
                return;
            }

            // Deletion happens before the lookup, so the text goes where the replaced range
            // started. Example: selecting (2,3)-(2,7) in "abcdefgh" and typing "x" leaves "abcxh"
            // with the caret at (2,4).
            var firstVisual = _itemManager.FindVisibleItemAtIndex(range.MinOffset.Index);
            var previousVisual = _itemManager.FindVisibleItemAtIndex(range.MinOffset.Index - 1);
            var previousLength = previousVisual?.Length ?? 0;
            DeleteTextAtRange(range);
            var start = range.MinOffset;
            if (firstVisual is not null && _itemManager.IndexOf(firstVisual) != start.Index)
            {
                // The first item was removed whole, so the text goes at the end of the item before it.
                start = (previousVisual is not null) ? new TextOffset(start.Index - 1, previousLength) : _selectionManager.Caret;
            }
            var visual = _itemManager.FindVisibleItemAtIndex(start.Index);
            if (visual is not null)
            {
                InsertTextAtVisual(visual, start, text);
            }
            else
            {
                // With no visible item at that index, the text is dropped and only the caret
                // moves.
                _selectionManager.Caret = start;
            }
            Focus();
        }

        private void EditDeleteTextAtRange(TextOffsetRange range)
        {
            Edit(() => DeleteTextAtRange(range));
        }

        private void DeleteTextAtRange(TextOffsetRange range)
        {
            // Zero-length or invalid ranges delete nothing, but focus is still taken.
            if (range.HasLength && range.IsValid)
            {
                // The item ranges are copied into a list before any removal, so removing visuals
                // does not disturb the enumeration.
                var itemRanges = _selectionManager.FindItemRangesAtTextRange(range).ToList();
                foreach (var itemRange in itemRanges)
                {
                    DeleteVisualRange(itemRange.visual, itemRange.range);
                }
                // The window is widened by one item on each side, so text items that become
                // neighbours once media between them is removed are joined. Example: range
                // (2,5)-(4,1) merges over indices 1 to 5, clamped to the list.
                MergeText(range.MinOffset.Index - 1, range.MaxOffset.Index + 1);
            }

            Focus();
        }

        private void DeleteVisualRange(BaseItemVisual visual, TextRange textRange)
        {
            var index = _itemManager.IndexOf(visual);
            // The whole visual is removed when the range covers its full length. An empty visual
            // always falls into this branch.
            if (visual.Length <= textRange.Length) // delete whole visual
            {
                _itemManager.RemoveItem(visual);
                // The caret moves to the end of the item before the removed one, or to the start
                // of item 0 when index 0 was removed. Example: removing media at index 3 puts the
                // caret at the end of item 2.
                var textIndex = Math.Max(0, index - 1);
                var textVisual = _itemManager.FindVisibleItemAtIndex(textIndex);
                _selectionManager.Caret = new TextOffset(textIndex, index > 0 && textVisual != null ? textVisual.Length : 0);
            }
            else // partial delete, must be text
            {
                // Partial ranges are only applied to text. A partial range on a media visual
                // changes nothing.
                if (visual is TextItemVisual textVisual)
                {
                    _itemManager.RemoveText(textVisual, textRange);
                    _selectionManager.Caret = new TextOffset(index, textRange.MinOffset);
                    // A zero-length part, such as the item at the edge of a larger range, removes
                    // no text, and the caret is moved one step left from that point.
                    if (textRange.Length == 0)
                    {
                        _selectionManager.MoveCaretLeft();
                    }
                }
            }
        }

        private void InsertMediaAtVisual(BaseItemVisual visual, TextOffset offset, IMediaDataItem media, NewItemEventArgs args)
        {
            // Dispatches on the visual's type. A null visual or any other type inserts nothing.
            if (visual is TextItemVisual textVisual)
            {
                InsertMediaAtTextVisual(textVisual, offset, media, args);
            }
            else if (visual is MediaItemVisual)
            {
                InsertMediaAtMediaVisual(offset, media, args);
            }
        }

        private void InsertTextAtVisual(BaseItemVisual visual, TextOffset offset, string text)
        {
            if (visual is TextItemVisual textVisual)
            {
                InsertTextAtTextVisual(textVisual, offset, text);
            }
            else if (visual is MediaItemVisual)
            {
                InsertTextAtMediaVisual(offset, text);
            }
        }

        private void InsertMediaAtTextVisual(TextItemVisual textVisual, TextOffset offset, IMediaDataItem media, NewItemEventArgs args)
        {
            // At the start of a text item, the media goes before it at the same index, and the
            // caret is placed at offset 1 of the new media item.
            if (offset.Offset == 0)
            {
                _itemManager.InsertMedia(offset.Index, media, args);
                _selectionManager.Caret = new TextOffset(offset.Index, 1);
            }
            else if (offset.Offset >= textVisual.Length)
            {
                _itemManager.InsertMedia(offset.Index + 1, media, args);
                _selectionManager.Caret = new TextOffset(offset.Index + 1, 1);
            }
            else
            {
                // In the middle, the text is split. Example: caret (2,5) in "hello world" leaves
                // "hello" at 2, puts the media at 3 and " world" at 4, with the caret at (4,0).
                var newText = textVisual.Text.Substring(offset.Offset);
                _itemManager.RemoveText(textVisual, new TextRange(offset.Offset, textVisual.Text.Length));
                _itemManager.InsertMedia(offset.Index + 1, media, args);
                _itemManager.InsertText(offset.Index + 2, newText);
                _selectionManager.Caret = new TextOffset(offset.Index + 2, 0);
            }
        }

        private void InsertMediaAtMediaVisual(TextOffset offset, IMediaDataItem media, NewItemEventArgs args)
        {
            // Offset 0 of a media item puts the new media before it. Any other offset puts it
            // after.
            if (offset.Offset == 0)
            {
                _itemManager.InsertMedia(offset.Index, media, args);
                _selectionManager.Caret = new TextOffset(offset.Index, 1);
            }
            else
            {
                _itemManager.InsertMedia(offset.Index + 1, media, args);
                _selectionManager.Caret = new TextOffset(offset.Index + 1, 1);
            }
        }

        private void InsertTextAtTextVisual(TextItemVisual textVisual, TextOffset offset, string text)
        {
            // The placeholder is never edited in place. A new text item is inserted at its index
            // instead.
            if (_itemManager.IsPlaceholder(textVisual))
            {
                _itemManager.InsertText(offset.Index, text);
            }
            else
            {
                _itemManager.InsertText(textVisual, offset.Offset, text);
            }
            // The caret goes to the end of the inserted text. Example: "XY" typed at (1,1) in
            // "abc" gives "aXYbc" with the caret at (1,3).
            _selectionManager.Caret = new TextOffset(offset.Index, offset.Offset + text.Length);
        }

        private void InsertTextAtMediaVisual(TextOffset offset, string text)
        {
            // Typing before a media item joins the text onto the end of the previous text item,
            // after a newline. Example: "abc" then "x" becomes "abc\nx". The caret uses the item's
            // Length read after the insert.
            if (offset.Offset == 0)
            {
                if (_itemManager.FindVisibleItemAtIndex(offset.Index - 1) is TextItemVisual visual)
                {
                    _itemManager.InsertText(visual, visual.Length, "\n" + text);
                    _selectionManager.Caret = new TextOffset(offset.Index - 1, visual.Length);
                }
                else
                {
                    // If no text item comes before, a new text item takes the media's index and
                    // pushes the media down one.
                    _itemManager.InsertText(offset.Index, text);
                    _selectionManager.Caret = new TextOffset(offset.Index, text.Length);
                }
            }
            else
            {
                // Typing after a media item puts the text in front of the next text item, followed
                // by a newline. Example: next item "def" and typing "x" gives "x\ndef" with the
                // caret at (index+1, 1), just before that newline.
                if (_itemManager.FindVisibleItemAtIndex(offset.Index + 1) is TextItemVisual visual)
                {
                    InsertTextAtTextVisual(visual, new TextOffset(offset.Index + 1, 0), text + "\n");
                    _selectionManager.Caret = new TextOffset(offset.Index + 1, text.Length);
                }
                else
                {
                    // If no text item follows, a new text item is added directly after the media.
                    _itemManager.InsertText(offset.Index + 1, text);
                    _selectionManager.Caret = new TextOffset(offset.Index + 1, text.Length);
                }
            }
        }

        private void MergeText(int startIndex, int endIndex)
        {
            // Both ends are clamped to the list, so callers may pass indices one past either end.
            startIndex = Math.Max(0, startIndex);
            endIndex = Math.Min(Items.Count - 1, endIndex);
            if (endIndex > startIndex)
            {
                var textRange = new TextOffsetRange(new TextOffset(startIndex, 0), new TextOffset(endIndex, 0));
                // Placeholders are left out, so they are never merged into real text.
                List<BaseItemVisual> items = _selectionManager.FindItemsAtTextRange(textRange).Where(x => !_itemManager.IsPlaceholder(x)).ToList();
                if (items.Count > 0)
                {
                    // lastItem remains the first text item of a run, so consecutive text items all
                    // merge into it. Example: [text "a", text "b", media, text "c"] becomes
                    // ["a\nb", media, "c"]. A media item starts a new run.
                    BaseItemVisual lastItem = items[0];
                    for (int i = 1; i < items.Count; i++)
                    {
                        BaseItemVisual visual = items[i];
                        if (lastItem is TextItemVisual textItemVisual && visual is TextItemVisual itemVisual)
                        {
                            _itemManager.InsertText(textItemVisual, textItemVisual.Length, "\n" + itemVisual.Text);
                            _itemManager.RemoveItem(itemVisual);
                        }
                        else
                        {
                            lastItem = visual;
                        }
                    }
                }
            }
        }

        #region Properties

        /// <summary>Identifies the Note dependency property.</summary>
        public static readonly DependencyProperty NoteProperty = DependencyProperty.Register("Note", typeof(IEditableNoteViewModel), typeof(TextEditor), new PropertyMetadata(null, OnNoteChanged));

        /// <summary>
        /// The note view model being edited. Setting it rebuilds the visuals through OnNoteChanged.
        /// While it is null, the Edit wrapper runs nothing.
        /// </summary>
        public IEditableNoteViewModel Note
        {
            get => (IEditableNoteViewModel)GetValue(NoteProperty);
            set => SetValue(NoteProperty, value);
        }


        /// <summary>Identifies the VerticalScrollOffset dependency property.</summary>
        public static readonly DependencyProperty VerticalScrollOffsetProperty = DependencyProperty.Register("VerticalScrollOffset", typeof(double), typeof(TextEditor), new PropertyMetadata(0.0, OnVerticalScrollOffsetChanged));

        /// <summary>
        /// Works in both directions. It follows the scroll viewer through ScrollChanged, and
        /// setting it scrolls the viewer later on the dispatcher.
        /// </summary>
        public double VerticalScrollOffset
        {
            get => (double)GetValue(VerticalScrollOffsetProperty);
            set => SetValue(VerticalScrollOffsetProperty, value);
        }

        /// <summary>Identifies the Watermark dependency property.</summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(string), typeof(TextEditor));

        public string Watermark
        {
            get => (string)GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }


        /// <summary>Identifies the WatermarkVisible dependency property.</summary>
        public static readonly DependencyProperty WatermarkVisibleProperty = DependencyProperty.Register("WatermarkVisible", typeof(Visibility), typeof(TextEditor), new PropertyMetadata(Visibility.Visible));

        /// <summary>
        /// Starts Visible and is recomputed on every Items change from whether only the placeholder
        /// remains.
        /// </summary>
        public Visibility WatermarkVisible
        {
            get => (Visibility)GetValue(WatermarkVisibleProperty);
            set => SetValue(WatermarkVisibleProperty, value);
        }


        /// <summary>Identifies the HighlightText dependency property.</summary>
        public static readonly DependencyProperty HighlightTextProperty = DependencyProperty.Register("HighlightText", typeof(string), typeof(TextEditor), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Inherited down the tree and defaults to an empty string. Nothing in this class reads it.
        /// </summary>
        public string HighlightText
        {
            get => (string)GetValue(HighlightTextProperty);
            set => SetValue(HighlightTextProperty, value);
        }


        /// <summary>Identifies the HighlightBrush dependency property.</summary>
        public static readonly DependencyProperty HighlightBrushProperty = DependencyProperty.Register("HighlightBrush", typeof(Brush), typeof(TextEditor), new FrameworkPropertyMetadata(Brushes.DeepSkyBlue, FrameworkPropertyMetadataOptions.Inherits));

        public Brush HighlightBrush
        {
            get => (Brush)GetValue(HighlightBrushProperty);
            set => SetValue(HighlightBrushProperty, value);
        }


        /// <summary>Identifies the SelectionBrush dependency property.</summary>
        public static readonly DependencyProperty SelectionBrushProperty = DependencyProperty.Register("SelectionBrush", typeof(Brush), typeof(TextEditor), new FrameworkPropertyMetadata(Brushes.LightBlue, FrameworkPropertyMetadataOptions.Inherits));

        public Brush SelectionBrush
        {
            get => (Brush)GetValue(SelectionBrushProperty);
            set => SetValue(SelectionBrushProperty, value);
        }

        /// <summary>Identifies the SelectionBrushUnfocused dependency property.</summary>
        public static readonly DependencyProperty SelectionBrushUnfocusedProperty =
            DependencyProperty.Register("SelectionBrushUnfocused", typeof(Brush), typeof(TextEditor),
                new FrameworkPropertyMetadata(Brushes.DarkGray, FrameworkPropertyMetadataOptions.Inherits));

        public Brush SelectionBrushUnfocused
        {
            get => (Brush)GetValue(SelectionBrushUnfocusedProperty);
            set => SetValue(SelectionBrushUnfocusedProperty, value);
        }

        /// <summary>Identifies the HasKeyboardFocus dependency property.</summary>
        public static readonly DependencyProperty HasKeyboardFocusProperty =
            DependencyProperty.Register("HasKeyboardFocus", typeof(bool), typeof(TextEditor),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// Set from the keyboard focus overrides and inherited by child visuals.
        /// </summary>
        public bool HasKeyboardFocus
        {
            get => (bool)GetValue(HasKeyboardFocusProperty);
            set => SetValue(HasKeyboardFocusProperty, value);
        }

        /// <summary>Identifies the ClipboardManager dependency property.</summary>
        public static readonly DependencyProperty ClipboardManagerProperty =
            DependencyProperty.Register("ClipboardManager", typeof(INotesClipboardManager), typeof(TextEditor), new PropertyMetadata(null));

        /// <summary>
        /// While this is null, CanCopy and CanPaste disable Copy, Cut and Paste.
        /// </summary>
        public INotesClipboardManager ClipboardManager
        {
            get => (INotesClipboardManager)GetValue(ClipboardManagerProperty);
            set => SetValue(ClipboardManagerProperty, value);
        }

        #endregion

        #region Members

        /// <summary>
        /// All four managers work on the same item manager, which the constructor creates first.
        /// </summary>
        private readonly TextEditorSelectionManager _selectionManager;
        private readonly TextEditorItemManager _itemManager;
        private readonly TextEditorKeyPressHandler _keyPressHandler;
        private readonly TextEditorUndoManager _undoManager;

        /// <summary>
        /// Passed to the undo manager as its limit.
        /// </summary>
        private const int UndoLimit = 20;

        /// <summary>
        /// Stays null until the template supplies PART_ScrollViewer. ScrollPage reads it without a
        /// check.
        /// </summary>
        private ScrollViewer _scrollViewer;

        private readonly DispatcherTimer _dragTimer;

        /// <summary>
        /// True from a successful capture in StartDragSelect until the capture is lost.
        /// </summary>
        private bool _isDragSelecting;

        #endregion

        /// <summary>
        /// Null before the template is applied.
        /// </summary>
        public ScrollViewer ScrollViewer => _scrollViewer;

        public TextEditor()
        {
            // Created first, because the selection and undo managers take it as a constructor
            // argument.
            _itemManager = new TextEditorItemManager(this);
            _selectionManager = new TextEditorSelectionManager(this, _itemManager);
            _keyPressHandler = new TextEditorKeyPressHandler(this, _selectionManager);
            _undoManager = new TextEditorUndoManager(UndoLimit, _itemManager, _selectionManager);

            // Background priority lets the drag ticks give way to input and rendering.
            _dragTimer = new DispatcherTimer(DispatcherPriority.Background)
            {
                Interval = TimeSpan.FromMilliseconds(400)
            };

            _dragTimer.Tick += DragTimerOnTick;

            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, OnDelete, CanDelete));
            // Cut has the same availability rule as Copy.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, OnCut, CanCopy));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnCopy, CanCopy));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnPaste, CanPaste));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, OnUndo, CanUndo));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Redo, OnRedo, CanRedo));
        }

        static TextEditor()
        {
            // Makes the control use its own default style, where PART_ScrollViewer is expected.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(TextEditor),
                new FrameworkPropertyMetadata(typeof(TextEditor)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // A template without a part of that name leaves the field null, and scroll syncing
            // then never starts.
            _scrollViewer = Template.FindName("PART_ScrollViewer", this) as ScrollViewer;
            if (_scrollViewer is not null)
            {
                _scrollViewer.ScrollChanged += ScrollViewerOnScrollChanged;
            }
        }

        /// <summary>
        /// scroll the given positive page amount
        /// </summary>
        public void ScrollPageUp(bool maintainSelection)
        {
            // maintainSelection extends the selection through the page. Otherwise only the caret
            // moves.
            ScrollPage(VerticalDirection.UP, maintainSelection);
        }

        /// <summary>
        /// scroll the given positive page amount
        /// </summary>
        public void ScrollPageDown(bool maintainSelection)
        {
            ScrollPage(VerticalDirection.DOWN, maintainSelection);
        }

        /// <summary>
        /// scroll the given distance in the y direction
        /// sort of like a page but can be a partial page
        /// </summary>
        /// <param name="direction"></param>
        private void ScrollPage(VerticalDirection direction, bool maintainSelection)
        {
            double startOffset = _scrollViewer.VerticalOffset;

            // position of caret before the scroll in note text coordinates
            Point startPosition = _selectionManager.GetAbsolutePositionOfCaret(startOffset, _scrollViewer.ViewportHeight);

            switch (direction)
            {
                case VerticalDirection.UP:
                    _scrollViewer.PageUp();
                    break;
                case VerticalDirection.DOWN:
                    _scrollViewer.PageDown();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }

            // The ScrollViewer applies page commands during its layout pass, so the new offset is
            // only read in a Background callback. Example: offset 0, then PageDown to 500, gives
            // scrollAmount 500. Near the end of the note the amount can be smaller than a page.
            _scrollViewer.Dispatcher.InvokeAsync(() =>
            {
                double endOffset = _scrollViewer.VerticalOffset;
                double scrollAmount = endOffset - startOffset;

                if (maintainSelection)
                {
                    _selectionManager.UpdateSelectionVertically(startPosition, endOffset, scrollAmount, direction);
                }
                else
                {
                    _selectionManager.MoveCaretVertically(startPosition, endOffset, scrollAmount, direction);
                }
            }, DispatcherPriority.Background);
        }

        #region use vertical scroll dependency property to implement scroll to position

        private static void OnVerticalScrollOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextEditor textEditor)
            {
                textEditor.ScrollToVerticalOffset();
            }
        }

        private void ScrollToVerticalOffset()
        {
            // Skips values that equal the current offset, so writes coming back from ScrollChanged
            // do not schedule another scroll.
            if ((_scrollViewer is not null) && !Equals(VerticalScrollOffset, _scrollViewer.VerticalOffset))
            {
                // try to change the offset after this returns on the Dispatcher
                var offset = VerticalScrollOffset;
                // The offset is copied into a local first, so later changes to the property do not
                // alter the queued scroll.
                Dispatcher.BeginInvoke(new Action(() => { _scrollViewer.ScrollToVerticalOffset(offset); }), DispatcherPriority.Background);
            }
        }

        #endregion

        #region accessibility

        /// <summary>
        /// Gets a value indicating whether the provider is read-only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// Gets the value of the control.
        /// </summary>
        public string Value => GetTextInRange(_selectionManager.GetAllSelectionRange().Range);

        /// <summary>
        /// Function to set the value of the control
        /// </summary>
        public void SetValue(string value)
        {
            // Replaces the current selection with the given string through the typing path, as one
            // undo step. Nothing happens while Note is null.
            EditAddTextAtRange(_selectionManager.Selection.Range, value);
        }

        private string GetTextInRange(TextOffsetRange range)
        {
            // Called with the all-selection range, Value covers every item, with media left out.
            var dataItems = GetDataItemsInRange(range);
            return GetTextFromDataItems(dataItems);
        }

        private List<DataItem> GetDataItemsInRange(TextOffsetRange range)
        {
            // Zero-length parts are dropped, so items that the range only touches at an edge give
            // no empty models.
            return _selectionManager.FindItemRangesAtTextRange(range)
                .Where(x => x.range.Length > 0)
                .Select(x => x.visual.ToItemModel(x.range))
                .ToList();
        }

        private string GetTextFromDataItems(IReadOnlyCollection<DataItem> dataItems)
        {
            // Null or empty input gives an empty string rather than an error.
            if ((dataItems is null) || !dataItems.Any())
            {
                return string.Empty;
            }
            // Only text items count. Example: "a", a media item and "b" give "a\nb".
            return string.Join('\n', dataItems.Where(x => x.Type == NoteItemType.Text).Select(x => x.Data));
        }
        #endregion
    }
}
