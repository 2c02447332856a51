/*
 * Keeps the note editor's undo and redo history by listening to the item manager's text and
 * collection change events and grouping the changes into UndoData records. Each record also holds
 * the selection from when it began. Callers can wrap several edits between StartRecord and
 * EndRecord so that one undo reverses them all; a change that arrives outside such a bracket
 * becomes its own record at once. Undo and Redo replay a record's changes back through the same
 * item manager, and they set a flag so that the events this raises are not recorded again. A
 * collection reset wipes both histories.
 */
using System;
using Pelravel.Responder.App.ViewModels.Records.Notes;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;
using Pelravel.Responder.App.Views.Records.TextEditing.Undo;

namespace Pelravel.Responder.App.Views.Records.TextEditing;

public class TextEditorUndoManager {
    public bool CanUndo => _undoStack.Count > 0;
    public bool CanRedo => _redoStack.Count > 0;
    private readonly TextEditorItemManager _itemManager;
    private readonly TextEditorSelectionManager _selectionManager;
    private readonly UndoStack<UndoData> _undoStack;
    private readonly UndoStack<UndoData> _redoStack;
    /// <summary>
    /// The record being filled between StartRecord and EndRecord, or null when no bracket is open.
    /// </summary>
    private UndoData _currentData;
    /// <summary>
    /// True while Undo or Redo replays changes, so the events they raise on the item manager don't
    /// become new history.
    /// </summary>
    private bool _isUndoing = false;

    public TextEditorUndoManager(int undoLimit, TextEditorItemManager itemManager, TextEditorSelectionManager selectionManager) {
        _itemManager = itemManager;
        _selectionManager = selectionManager;
        _undoStack = new UndoStack<UndoData>(undoLimit);
        _redoStack = new UndoStack<UndoData>(undoLimit);

        // Both handlers feed RecordData, so every edit made through the item manager reaches the
        // history without callers reporting it.
        _itemManager.CollectionChanged += ItemManagerOnCollectionChanged;
        _itemManager.TextChanged += ItemManagerOnTextChanged;
    }

    private void ItemManagerOnTextChanged(object sender, TextChange e) {
        RecordData(e);
    }

    private void ItemManagerOnCollectionChanged(object sender, CollectionChange e) {
        // A reset replaces the whole content, so the old changes no longer line up with it and
        // both histories are cleared.
        if (e.ChangeType == TextChangeType.Reset) {
            Clear();
        }
        else {
            RecordData(e);
        }
    }

    /// <summary>
    /// Record an individual change. Starts a record if there isn't one already.
    /// </summary>
    /// <param name="dataItem"></param>
    private void RecordData(BaseTextChange dataItem) {
        // Changes that undo and redo cause are ignored here; recording them would put entries on
        // the stacks being replayed.
        if (_isUndoing) return;
        if (_currentData != null) {
            _currentData.Changes.Add(dataItem);
        }
        else {
            // With no open bracket, the change is wrapped in a one-change record that keeps the
            // current selection and is closed at once.
            _currentData = new UndoData {
                SelectionRange = _selectionManager.Selection
            };
            _currentData.Changes.Add(dataItem);
            EndRecord();
        }
    }

    public void StartRecord() {
        _currentData = new UndoData {
            SelectionRange = _selectionManager.Selection
        };
    }

    public void EndRecord() {
        // The new record may be merged into the record on top of the undo stack by that record's
        // TryAppend; otherwise it is pushed as a new entry.
        AppendDataOrPush(_undoStack.Peek(), _currentData);
        // Any new edit makes the redone-from states unreachable, so the redo history is discarded.
        _redoStack.Clear();
        _currentData = null;
    }

    private void AppendDataOrPush(UndoData existingData, UndoData newData) {
        if (existingData == null || !existingData.TryAppend(newData)) {
            _undoStack?.Push(_currentData);
        }
    }

    public void Undo() {
        if (!CanUndo) return;
        _isUndoing = true;
        var data = _undoStack.Pop();

        // Changes are undone newest first, so each reversal sees the content exactly as it was
        // right after that change.
        for (var i = data.Changes.Count - 1; i >= 0; i--) {
            //Apply the reverse action
            var change = data.Changes[i];
            UndoChange(change);
        }
        // Restores the selection recorded when the record began, putting the user back where the
        // edit started.
        _selectionManager.Selection = data.SelectionRange;
        _redoStack.Push(data);
        _isUndoing = false;
    }

    /// <summary>
    /// Applies the inverse of one change. A TextChange edits characters inside an item, while any
    /// other change adds or removes a whole item at its index. Other change types are skipped.
    /// </summary>
    private void UndoChange(BaseTextChange change) {
        switch (change.ChangeType) {
            case TextChangeType.Insert:
                if (change is TextChange textChange) {
                    _itemManager.RemoveTextAtIndex(textChange.Index, textChange.Range);
                }
                else {
                    _itemManager.RemoveItemAtIndex(change.Index);
                }
                break;
            case TextChangeType.Remove:
                if (change is TextChange removeTextChange) {
                    // Reinserts the removed text at the start of its recorded range in the item at
                    // the change's index.
                    _itemManager.InsertTextAtIndex(removeTextChange.Index, removeTextChange.Range.MinOffset, removeTextChange.DataItem.Data);
                }
                else {
                    _itemManager.InsertData(change.Index, change.DataItem, NewItemEventArgs.Empty);
                }
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Replays a record's changes oldest first, in their original order, then moves it back onto
    /// the undo stack. Unlike Undo, it collapses the selection to a caret at the record's
    /// LastOffset.
    /// </summary>
    public void Redo() {
        if (!CanRedo) return;
        _isUndoing = true;
        var data = _redoStack.Pop();
        foreach (var change in data.Changes) {
            RedoChange(change);
        }
        var lastOffset = data.LastOffset();
        _selectionManager.Selection = new SelectionRange(lastOffset, lastOffset);
        _undoStack.Push(data);
        _isUndoing = false;
    }

    private void RedoChange(BaseTextChange change) {
        switch (change.ChangeType) {
            case TextChangeType.Insert:
                if (change is TextChange textChange) {
                    _itemManager.InsertTextAtIndex(textChange.Index, textChange.Range.MinOffset, textChange.DataItem.Data);
                }
                else {
                    _itemManager.InsertData(change.Index, change.DataItem, NewItemEventArgs.Empty);
                }
                break;
            case TextChangeType.Remove:
                if (change is TextChange removeTextChange) {
                    _itemManager.RemoveTextAtIndex(removeTextChange.Index, removeTextChange.Range);
                }
                else {
                    _itemManager.RemoveItemAtIndex(change.Index);
                }
                break;
            default:
                return;
        }
    }

    /// <summary>
    /// Empties both stacks and leaves CanUndo and CanRedo false. An open record in _currentData is
    /// left as it is.
    /// </summary>
    public void Clear() {
        _undoStack.Clear();
        _redoStack.Clear();
    }
}
