/*
 * Records the item manager's text and item changes as undo groups, and replays them in reverse for
 * undo or forward for redo. A change that arrives outside a StartRecord/EndRecord pair becomes its
 * own group at once. Changes inside the pair collect into one group, which EndRecord merges into
 * the top undo entry when that entry accepts it and pushes otherwise. While undoing or redoing,
 * the _isUndoing flag stops the item manager's own change events from being recorded again. A
 * Reset from the collection clears both stacks.
 */
using System;
using Pelravel.Responder.Records.ViewModels.Notes;
using Pelravel.Responder.Records.Views.TextEditing.Models;
using Pelravel.Responder.Records.Views.TextEditing.Undo;

namespace Pelravel.Responder.Records.Views.TextEditing
{
    /// <summary>
    /// Records changes made through the item manager and allows them to be undone and redone.
    /// </summary>
    public class TextEditorUndoManager
    {
        private readonly TextEditorItemManager _itemManager;
        private readonly TextEditorSelectionManager _selectionManager;
        private readonly UndoStack<UndoData> _undoStack;
        private readonly UndoStack<UndoData> _redoStack;
        /// <summary>
        /// Group being collected between StartRecord and EndRecord; null when no group is open.
        /// </summary>
        private UndoData _currentData;
        /// <summary>
        /// Set during Undo and Redo so that the events raised by replaying changes are not recorded
        /// as new edits.
        /// </summary>
        private bool _isUndoing;

        public bool CanUndo => _undoStack.Count > 0;

        public bool CanRedo => _redoStack.Count > 0;

        public TextEditorUndoManager(int undoLimit, TextEditorItemManager itemManager, TextEditorSelectionManager selectionManager)
        {
            _itemManager = itemManager;
            _selectionManager = selectionManager;
            _undoStack = new UndoStack<UndoData>(undoLimit);
            _redoStack = new UndoStack<UndoData>(undoLimit);
            _itemManager.CollectionChanged += ItemManagerOnCollectionChanged;
            _itemManager.TextChanged += ItemManagerOnTextChanged;
        }

        private void ItemManagerOnTextChanged(object sender, TextChange e)
        {
            RecordData(e);
        }

        private void ItemManagerOnCollectionChanged(object sender, CollectionChange e)
        {
            // A reset makes earlier indexes meaningless, so all history is dropped rather than
            // recorded.
            if (e.ChangeType == TextChangeType.Reset)
            {
                Clear();
                return;
            }

            RecordData(e);
        }

        private void RecordData(BaseTextChange dataItem)
        {
            if (_isUndoing)
                return;

            // An open group only collects the change; it goes onto the stack when EndRecord is
            // called.
            if (_currentData != null)
            {
                _currentData.Changes.Add(dataItem);
                return;
            }

            // A lone change is wrapped with the current selection and committed at once, which
            // also empties the redo stack.
            _currentData = new UndoData { SelectionRange = _selectionManager.Selection };
            _currentData.Changes.Add(dataItem);
            EndRecord();
        }

        public void StartRecord()
        {
            // Captures the selection before the grouped edits so Undo can restore it.
            _currentData = new UndoData { SelectionRange = _selectionManager.Selection };
        }

        public void EndRecord()
        {
            // Any new edit commits here and clears redo history, so changes that were undone can
            // no longer be redone.
            AppendDataOrPush(_undoStack.Peek(), _currentData);
            _redoStack.Clear();
            _currentData = null;
        }

        private void AppendDataOrPush(UndoData existingData, UndoData newData)
        {
            // A null top entry means there is nothing to merge into, so the new group is pushed.
            if (existingData == null || !existingData.TryAppend(newData))
            {
                _undoStack?.Push(newData);
            }
        }

        public void Undo()
        {
            if (!CanUndo)
                return;

            _isUndoing = true;
            UndoData data = _undoStack.Pop();
            // Changes are reversed newest first, so indexes recorded against later states still
            // match. For a group holding "insert a at 0" and then "insert b at 1", b is removed
            // before a.
            for (int i = data.Changes.Count - 1; i >= 0; i--)
            {
                UndoChange(data.Changes[i]);
            }

            _selectionManager.Selection = data.SelectionRange;
            _redoStack.Push(data);
            _isUndoing = false;
        }

        private void UndoChange(BaseTextChange change)
        {
            // Each change is applied as its inverse. A TextChange edits text inside an item, while
            // other changes add or remove whole items. Change types other than Insert and Remove
            // are ignored.
            switch (change.ChangeType)
            {
                case TextChangeType.Insert:
                    if (change is TextChange insertedText)
                    {
                        _itemManager.RemoveTextAtIndex(insertedText.Index, insertedText.Range);
                        return;
                    }

                    _itemManager.RemoveItemAtIndex(change.Index);
                    return;

                case TextChangeType.Remove:
                    if (change is TextChange removedText)
                    {
                        // Removed text is put back at the start of its recorded range.
                        _itemManager.InsertTextAtIndex(removedText.Index, removedText.Range.MinOffset, removedText.DataItem.Data);
                        return;
                    }

                    _itemManager.InsertData(change.Index, change.DataItem, NewItemEventArgs.Empty);
                    return;
            }
        }

        public void Redo()
        {
            if (!CanRedo)
                return;

            _isUndoing = true;
            UndoData data = _redoStack.Pop();
            foreach (BaseTextChange change in data.Changes)
            {
                RedoChange(change);
            }

            // After a redo the caret is collapsed to the group's last offset rather than the
            // selection that was saved.
            TextOffset lastOffset = data.LastOffset();
            _selectionManager.Selection = new SelectionRange(lastOffset, lastOffset);
            _undoStack.Push(data);
            _isUndoing = false;
        }

        private void RedoChange(BaseTextChange change)
        {
            switch (change.ChangeType)
            {
                case TextChangeType.Insert:
                    if (change is TextChange insertedText)
                    {
                        _itemManager.InsertTextAtIndex(insertedText.Index, insertedText.Range.MinOffset, insertedText.DataItem.Data);
                        return;
                    }

                    _itemManager.InsertData(change.Index, change.DataItem, NewItemEventArgs.Empty);
                    return;

                case TextChangeType.Remove:
                    if (change is TextChange removedText)
                    {
                        _itemManager.RemoveTextAtIndex(removedText.Index, removedText.Range);
                        return;
                    }

                    _itemManager.RemoveItemAtIndex(change.Index);
                    return;
            }
        }

        public void Clear()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }
    }
}
