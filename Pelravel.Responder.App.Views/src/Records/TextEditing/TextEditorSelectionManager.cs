/*
 * Tracks the current selection as a range whose end is the caret, and pushes that range onto the
 * item visuals so each one draws its own part of the selection and caret. All movement commands
 * follow one pattern: a Find method works out a target TextOffset from the caret, and then
 * MoveCaret collapses the selection onto it or UpdateSelection extends the selection to it. A
 * TextOffset pairs an item index with a character offset inside that item, and each Find method
 * crosses into the neighbouring item when the current item has no further target. Changes to the
 * item collection shift or reset the caret so it stays on the same item. Scrolling to the caret is
 * queued on the dispatcher and is disabled until UpdateWithoutScrollingCaret has run once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using Pelravel.Responder.App.Views.Records.TextEditing.Extensions;
using Pelravel.Responder.App.Views.Records.TextEditing.Models;
using Pelravel.Responder.App.Views.Records.TextEditing.Visuals;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.App.Views.Records.TextEditing;

public class TextEditorSelectionManager
{
    private readonly TextEditor _editor;
    private readonly TextEditorItemManager _itemManager;

    /// <summary>
    /// Starts true; UpdateWithoutScrollingCaret switches it off while its action runs.
    /// </summary>
    private bool _scrollCaretIntoViewEnabled = true;
    private SelectionRange _selection;

    private double ViewportWidth => _editor.ScrollViewer.ViewportWidth;
    private double ViewportHeight => _editor.ScrollViewer.ViewportHeight;
    private Thickness ViewportPadding => _editor.ScrollViewer.Padding;

    /// <summary>
    /// The caret is the end of the selection; assigning it collapses the selection to an empty
    /// range at that offset, so any extended selection is dropped.
    /// </summary>
    public TextOffset Caret
    {
        get { return Selection.End; }
        set
        {
            Selection = new SelectionRange(new TextOffsetRange(value, value));
        }
    }

    public SelectionRange Selection
    {
        get { return _selection; }
        // Assigning a value equal to the current one is ignored, so visuals are repainted and
        // scrolling is triggered only on a real change.
        set
        {
            SelectionRange oldValue = _selection;
            if (!Equals(_selection, value))
            {
                _selection = value;
                OnSelectionChanged(oldValue, value);
            }
        }
    }

    public TextEditorSelectionManager(TextEditor editor, TextEditorItemManager itemManager)
    {
        _editor = editor;
        _itemManager = itemManager;
        // The subscription keeps the caret tied to the same item when items are inserted or
        // removed before it.
        _itemManager.CollectionChanged += ItemManagerOnCollectionChanged;
    }

    /// <summary>
    /// The caret is first set to Invalid so that OnSelectionChanged clears the selection drawn on
    /// the visuals at the old indices before those indices shift; the new caret is then painted at
    /// the adjusted position.
    /// </summary>
    private void ItemManagerOnCollectionChanged(object sender, CollectionChange e)
    {
        var originalCaret = Caret;
        Caret = TextOffset.Invalid;

        switch (e.ChangeType)
        {
            case TextChangeType.Insert:
                Caret = MaintainCaretFromItemChange(originalCaret, e.Index, 1);
                break;
            case TextChangeType.Remove:
                Caret = MaintainCaretFromItemChange(originalCaret, e.Index, -1);
                break;
            case TextChangeType.Reset:
                Caret = TextOffset.Zero;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// An insert at or before the caret's item, or a removal before it, shifts the item index by
    /// caretDiff and keeps the character offset; removing the caret's own item moves the caret to
    /// the end of the previous item, or to the note start when there is none; a change after it
    /// leaves the caret as it is. Example: with the
    /// caret at (3,2), an insert at index 3 gives (4,2), an insert at index 5 keeps (3,2), and a
    /// removal at index 1 gives (2,2).
    /// </summary>
    private TextOffset MaintainCaretFromItemChange(TextOffset originalCaret, int changedIndex, int caretDiff)
    {
        if (caretDiff < 0 && changedIndex == originalCaret.Index)
        {
            BaseItemVisual prevItem = _itemManager.FindVisibleItemAtIndex(changedIndex - 1);
            return prevItem != null ? new TextOffset(changedIndex - 1, prevItem.Length) : TextOffset.Zero;
        }
        return changedIndex > originalCaret.Index ? originalCaret : new TextOffset(originalCaret.Index + caretDiff, originalCaret.Offset);
    }

    /// <summary>
    /// Clearing every item in the old range first and then painting the new range means that items
    /// in both ranges end up with the new values. Items that are not visible are skipped.
    /// </summary>
    private void OnSelectionChanged(SelectionRange oldValue, SelectionRange newValue)
    {
        if (oldValue.IsValid)
        {
            for (int i = oldValue.MinOffset.Index; i <= oldValue.MaxOffset.Index; i++)
            {
                BaseItemVisual oldValueItem = _itemManager.FindVisibleItemAtIndex(i);
                if (oldValueItem != null)
                {
                    oldValueItem.Selection = TextRange.Invalid;
                    oldValueItem.Caret = -1;
                }
            }
        }

        if (newValue.IsValid)
        {
            for (int i = newValue.MinOffset.Index; i <= newValue.MaxOffset.Index; i++)
            {
                BaseItemVisual newValueItem = _itemManager.FindVisibleItemAtIndex(i);
                if (newValueItem != null)
                {
                    int selectionStart = i == newValue.MinOffset.Index ? newValue.MinOffset.Offset : 0;
                    int selectionEnd = i == newValue.MinOffset.Index ? (i == newValue.MaxOffset.Index ? newValue.MaxOffset.Offset : newValueItem.Length) :
                        (i == newValue.MaxOffset.Index ? newValue.MaxOffset.Offset : newValueItem.Length);

                    // Only the item holding the selection end draws a caret; -1 hides it on all
                    // the others.
                    int caret = i == newValue.End.Index ? newValue.End.Offset : -1;

                    newValueItem.Selection = new TextRange(selectionStart, selectionEnd);
                    newValueItem.Caret = caret;
                }
            }
        }

        if (oldValue.End != newValue.End)
        {
            ScrollCaretIntoView();
        }
    }


    public void Invalidate()
    {
        Selection = SelectionRange.Invalid;
    }
    public void SelectAll()
    {
        Selection = GetAllSelectionRange();
    }

    public void ClearSelection()
    {
        Selection = new SelectionRange(new TextOffsetRange(Caret, Caret));
    }

    /// <summary>
    /// Runs from (0,0) to the end of the last visible item; with no visible items it returns
    /// SelectionRange.Zero.
    /// </summary>
    public SelectionRange GetAllSelectionRange()
    {
        BaseItemVisual lastItem = _itemManager.FindLastVisibleItem();
        if (lastItem != null)
        {
            return new SelectionRange(new TextOffsetRange(new TextOffset(0, 0), new TextOffset(_itemManager.IndexOf(lastItem), lastItem.Length)));
        }
        return SelectionRange.Zero;
    }

    /// <summary>
    /// An invalid end is ignored, so a Find method that fails leaves the selection unchanged.
    /// updateAnchor chooses between the range's UpdateEndAndAnchor and UpdateEnd.
    /// </summary>
    public void UpdateSelection(TextOffset end, bool updateAnchor = true)
    {
        if (end.IsValid)
        {
            Selection = updateAnchor ? Selection.UpdateEndAndAnchor(end) : Selection.UpdateEnd(end);
        }
    }

    /// <summary>
    /// The item is hit-tested at relativeTo, but the offset inside it is taken from the current
    /// mouse position relative to that item. Only text items can select a word; for any other item,
    /// or when no offset is found, it returns false.
    /// </summary>
    public bool SelectWordAtPosition(Point relativeTo)
    {
        bool success = false;

        BaseItemVisual item = FindItemAtPosition(relativeTo);
        if (item != null)
        {
            var textItem = item as TextItemVisual;
            if (textItem != null)
            {
                TextOffset t = FindOffsetFromPosition(item, Mouse.GetPosition(item));
                if (t.IsValid)
                {
                    int precedingAlphaNumeric = 0;
                    int succeedingAlphaNumeric = 0;

                    // Preceding non-alphanumeric
                    for (int i = t.Offset - 1; i >= 0; i--)
                    {
                        if (!textItem.Text[i].IsAlphaNumeric())
                        {
                            break;
                        }
                        precedingAlphaNumeric += 1;
                    }

                    // Succeeding non-alphanumeric
                    for (int i = t.Offset; i < textItem.Length; i++)
                    {
                        if (!textItem.Text[i].IsAlphaNumeric())
                        {
                            break;
                        }
                        succeedingAlphaNumeric += 1;
                    }

                    // The clamps keep start and end inside 0..Length, so the range always lies
                    // within the item.
                    int start = Math.Max(t.Offset - precedingAlphaNumeric, 0);
                    int end = Math.Min(t.Offset + succeedingAlphaNumeric, textItem.Length);

                    Selection = new SelectionRange(new TextOffset(t.Index, start), new TextOffset(t.Index, end));
                    success = Selection.IsValid;
                }
            }
        }

        return success;
    }

    public void MoveCaretUp()
    {
        MoveCaret(FindOffsetInVerticalDirection(VerticalDirection.UP));
    }

    public void MoveCaretDown()
    {
        MoveCaret(FindOffsetInVerticalDirection(VerticalDirection.DOWN));
    }

    public void MoveCaretLeft()
    {
        MoveCaret(FindPreviousOffset(Caret));
    }

    /// <summary>
    /// Extends the selection one step to the left of the caret instead of moving the caret alone.
    /// </summary>
    public void MoveSelectionLeft()
    {
        UpdateSelection(FindPreviousOffset(Caret), true);
    }

    public void MoveCaretRight()
    {
        MoveCaret(FindNextOffset(Caret));
    }

    public void MoveSelectionRight()
    {
        UpdateSelection(FindNextOffset(Caret), true);
    }

    public void MoveCaretToPreviousWordStart()
    {
        MoveCaret(FindPreviousWordStartOffset(Caret));
    }

    public void MoveSelectionToPreviousWordStart()
    {
        UpdateSelection(FindPreviousWordStartOffset(Caret));
    }

    public void MoveCaretToNextWord()
    {
        MoveCaret(FindStartOfNextWordOffset(Caret));
    }

    public void MoveSelectionToNextWord()
    {
        UpdateSelection(FindStartOfNextWordOffset(Caret));
    }

    public void MoveCaretToLineStart()
    {
        MoveCaret(FindStartOfLineOffset(Caret));
    }

    public void MoveSelectionToLineStart()
    {
        UpdateSelection(FindStartOfLineOffset(Caret));
    }

    public void MoveCaretToLineEnd()
    {
        MoveCaret(FindEndOfLineOffset(Caret));
    }

    public void MoveSelectionToLineEnd()
    {
        UpdateSelection(FindEndOfLineOffset(Caret));
    }

    public void MoveCaretToNoteStart()
    {
        MoveCaret(new TextOffset(0, 0));
    }


    public void MoveSelectionToNoteStart()
    {
        UpdateSelection(new TextOffset(0, 0));
    }

    public void MoveCaretToNoteEnd()
    {
        MoveCaret(FindEndOffset());
    }

    public void MoveSelectionToNoteEnd()
    {
        UpdateSelection(FindEndOffset());
    }

    public void MoveCaretToPreviousParagraphStart()
    {
        MoveCaret(FindPreviousParagraphStartOffset(Caret));
    }

    public void MoveSelectionToPreviousParagraphStart()
    {
        UpdateSelection(FindPreviousParagraphStartOffset(Caret));
    }

    public void MoveCaretToNextParagraphStart()
    {
        MoveCaret(FindNextParagraphStartOffset(Caret));
    }

    public void MoveSelectionToNextParagraphStart()
    {
        UpdateSelection(FindNextParagraphStartOffset(Caret));
    }

    public void MoveSelectionToPageStart()
    {
        UpdateSelection(FindPageStartOffset());
    }

    public void MoveCaretToPageStart()
    {
        MoveCaret(FindPageStartOffset());
    }

    public void MoveSelectionToPageEnd()
    {
        UpdateSelection(FindPageEndOffset());
    }

    public void MoveCaretToPageEnd()
    {
        MoveCaret(FindPageEndOffset());
    }

    /// <summary>
    /// Asks the current item for an earlier paragraph start. When it has none, the search continues
    /// from the end of the previous item, recursing until an item answers or index 0 is reached,
    /// where the caret stays where it is. If the previous index has no visible item, the result is
    /// the start of the current item.
    /// </summary>
    private TextOffset FindPreviousParagraphStartOffset(TextOffset caret)
    {
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindPreviousParagraphOffset(caret.Offset, out var offset))
        {
            return new TextOffset(caret.Index, offset);
        }

        if (caret.Index == 0)
        {
            return caret;
        }

        var prevIndex = caret.Index - 1;
        var prevItem = _itemManager.FindVisibleItemAtIndex(prevIndex);
        if (prevItem == null)
        {
            return new TextOffset(caret.Index, 0);
        }

        return FindPreviousParagraphStartOffset(new TextOffset(prevIndex, prevItem.Length));
    }

    /// <summary>
    /// Unlike the backward search, this one does not recurse: when the current item has no later
    /// paragraph start, the caret moves to offset 0 of the next item. On the last visible index it
    /// stays put, and if the next index has no visible item it goes to the start of the current
    /// item.
    /// </summary>
    private TextOffset FindNextParagraphStartOffset(TextOffset caret)
    {
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindNextParagraphOffset(caret.Offset, out var offset))
        {
            return new TextOffset(caret.Index, offset);
        }

        if (caret.Index == _itemManager.LastVisibleIndex)
        {
            return caret;
        }

        var nextIndex = caret.Index + 1;
        if (_itemManager.FindVisibleItemAtIndex(nextIndex) == null)
        {
            return new TextOffset(caret.Index, 0);
        }

        return new TextOffset(nextIndex, 0);
    }

    /// <summary>
    /// Passes false so the anchor is kept, which lets FindOffsetInVerticalDirection read the
    /// anchor's horizontal position on each repeated step.
    /// </summary>
    public void MoveSelectionUp()
    {
        UpdateSelection(FindOffsetInVerticalDirection(VerticalDirection.UP), false);
    }

    public void MoveSelectionDown()
    {
        UpdateSelection(FindOffsetInVerticalDirection(VerticalDirection.DOWN), false);
    }

    /// <summary>
    /// Returns Invalid when there are no visible items; MoveCaret and UpdateSelection then ignore
    /// the result.
    /// </summary>
    private TextOffset FindEndOffset()
    {
        int index = _itemManager.LastVisibleIndex;
        BaseItemVisual item = _itemManager.FindLastVisibleItem();
        if (item == null)
        {
            return TextOffset.Invalid;
        }
        return new TextOffset(index, item.Length);
    }

    /// <summary>
    /// First tries to find another line inside the current text item. Otherwise it steps to the
    /// neighbouring item, using the enum value of direction as the index step: a text neighbour
    /// gives its last line going UP and its first line going DOWN, any other item gives offset 0,
    /// and a missing neighbour gives Invalid.
    /// </summary>
    public TextOffset FindNextVerticalLineOffset(TextOffset offset, VerticalDirection direction)
    {
        var currentItemVisual = FindItemAtOffset(offset) as TextItemVisual;
        if (currentItemVisual != null)
        {
            var textOffset = currentItemVisual.FindNextTextOffset(offset.Offset, direction);
            if (textOffset != null)
            {
                return new TextOffset(offset.Index, textOffset.Value);
            }
        }

        var nextIndex = offset.Index + (int)direction;
        var nextItem = _itemManager.FindVisibleItemAtIndex(nextIndex);
        var nextItemVisual = nextItem as TextItemVisual;

        if (nextItemVisual != null)
        {
            switch (direction)
            {
                case VerticalDirection.UP:
                    return nextItemVisual.FindLastTextOffset(nextIndex);
                case VerticalDirection.DOWN:
                    return nextItemVisual.FindFirstLineOffset(nextIndex);
            }
        }

        if (nextItem != null)
        {
            return new TextOffset(nextIndex, 0);
        }

        return TextOffset.Invalid;
    }

    private TextOffset FindNextIndexLineOffset(TextOffset offset)
    {
        int nextIndex = offset.Index + 1;
        BaseItemVisual nextItem = _itemManager.FindVisibleItemAtIndex(nextIndex);
        var nextItemVisual = nextItem as TextItemVisual;

        if (nextItemVisual != null)
        {
            return nextItemVisual.FindFirstLineOffset(nextIndex);
        }

        if (nextItem != null)
        {
            return new TextOffset(nextIndex, 0);
        }

        return TextOffset.Invalid;
    }

    /// <summary>
    /// Invalid offsets and the note start are returned unchanged. Offset 0 moves to the end of the
    /// previous item, or stays where it is if that item is missing. Example: (2,3) becomes (2,2),
    /// and (2,0) becomes (1,Length of item 1).
    /// </summary>
    public TextOffset FindPreviousOffset(TextOffset offset)
    {
        if (offset.IsValid && !offset.IsZero)
        {
            if (offset.Offset == 0)
            {
                var prevIndex = offset.Index - 1;
                BaseItemVisual prevItem = _itemManager.FindVisibleItemAtIndex(prevIndex);
                if (prevItem != null)
                {
                    return new TextOffset(prevIndex, prevItem.Length);
                }
            }
            else
            {
                return new TextOffset(offset.Index, offset.Offset - 1);
            }
        }
        return offset;
    }

    /// <summary>
    /// Offsets run from 0 to Length inclusive, so stepping past Length moves to (next index, 0); at
    /// the end of the last visible item, or on a missing item, the offset is returned unchanged.
    /// Example: with item 1 of length 4, (1,3) becomes (1,4) and (1,4) becomes (2,0).
    /// </summary>
    public TextOffset FindNextOffset(TextOffset offset)
    {
        BaseItemVisual item = _itemManager.FindVisibleItemAtIndex(offset.Index);
        if (item != null)
        {
            int newOffset = offset.Offset + 1;
            if (newOffset > item.Length)
            {
                int newIndex = offset.Index + 1;
                if (newIndex < _itemManager.VisibleItemCount)
                {
                    return new TextOffset(newIndex, 0);
                }
            }
            else
            {
                return new TextOffset(offset.Index, newOffset);
            }
        }

        return offset;
    }

    /// <summary>
    /// When the step crosses into the next item, it lands on offset 1 instead of 0. Example: (1,4)
    /// with item 1 of length 4 becomes (2,1).
    /// </summary>
    public TextOffset FindNextEditOffset(TextOffset fromOffset)
    {
        var newOffset = FindNextOffset(fromOffset);
        if (newOffset.Index > fromOffset.Index)
        {
            return new TextOffset(newOffset.Index, 1);
        }
        return newOffset;
    }

    /// <summary>
    /// When the step crosses back into the previous item, it lands one before that item's end,
    /// clamped to 0 for an empty item. Example: (2,0) with item 1 of length 4 becomes (1,3).
    /// </summary>
    public TextOffset FindPreviousEditOffset(TextOffset fromOffset)
    {
        var newOffset = FindPreviousOffset(fromOffset);
        if (newOffset.Index < fromOffset.Index)
        {
            var item = _itemManager.FindVisibleItemAtIndex(newOffset.Index);
            if (item != null)
            {
                return new TextOffset(newOffset.Index, Math.Max(item.Length - 1, 0));
            }
        }
        return newOffset;
    }

    /// <summary>
    /// When the current item has no earlier word start, it moves to the end of the previous item,
    /// not to a word inside it; at the first item it stays where it is.
    /// </summary>
    private TextOffset FindPreviousWordStartOffset(TextOffset caret)
    {
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindPreviousWordOffset(caret.Offset, out var offset))
        {
            return new TextOffset(caret.Index, offset);
        }

        BaseItemVisual prevItem = _itemManager.FindVisibleItemAtIndex(caret.Index - 1);
        if (prevItem != null)
        {
            return new TextOffset(caret.Index - 1, prevItem.Length);
        }

        return caret;
    }

    /// <summary>
    /// When the current item has no later word start, it moves to the start of the next item, or
    /// stays where it is at the last one.
    /// </summary>
    private TextOffset FindStartOfNextWordOffset(TextOffset caret)
    {
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindNextWordOffset(caret.Offset, out var offset))
        {
            return new TextOffset(caret.Index, offset);
        }
        int nextIndex = caret.Index + 1;
        if (_itemManager.FindVisibleItemAtIndex(nextIndex) != null)
        {
            return new TextOffset(nextIndex, 0);
        }
        return caret;
    }

    /// <summary>
    /// relativeToEditor is in editor coordinates; it is hit-tested against item bounds and then
    /// translated into the item's own coordinates before the offset lookup. Returns Invalid when no
    /// item is hit.
    /// </summary>
    public TextOffset FindTextOffsetAtPosition(Point relativeToEditor)
    {
        BaseItemVisual item = FindItemAtPosition(relativeToEditor);
        if (item != null)
        {
            Point relativeToItem = _editor.TranslatePoint(relativeToEditor, item);
            return FindOffsetFromPosition(item, relativeToItem);
        }

        return TextOffset.Invalid;
    }

    /// <summary>
    /// position must be in the item's coordinates. A negative offset from the item means no match
    /// and gives Invalid.
    /// </summary>
    public TextOffset FindOffsetFromPosition(BaseItemVisual item, Point position)
    {
        if (item != null)
        {
            int offset = item.GetOffsetFromPosition(position);
            if (offset >= 0)
            {
                return new TextOffset(_itemManager.IndexOf(item), offset);
            }
        }
        return TextOffset.Invalid;
    }

    /// <summary>
    /// Picks, among the items that IntersectsOnHorizontalAxis reports for the point, the last one
    /// starting at or left of the point's X, and falls back to the last visible item. The position
    /// is passed on in editor coordinates, and the offset is returned without a range check.
    /// </summary>
    public TextOffset FindOffsetFromPosition(Point position)
    {
        if (_itemManager.VisibleItemCount > 0)
        {
            BaseItemVisual item = _itemManager.VisibleItems.Where(x => x.IntersectsOnHorizontalAxis(position)).LastOrDefault(x => x.Bounds.X <= position.X)
                                  ?? _itemManager.FindLastVisibleItem();
            if (item != null)
            {
                int index = _itemManager.IndexOf(item);
                int offset = item.GetOffsetFromEditorPosition(position);

                return new TextOffset(index, offset);
            }
        }

        return TextOffset.Invalid;
    }

    /// <summary>
    /// Returns the first visible item, in collection order, whose bounds contain the point, or null
    /// if none does.
    /// </summary>
    public BaseItemVisual FindItemAtPosition(Point position)
    {
        return _itemManager.VisibleItems.FirstOrDefault(x => x.Bounds.Contains(position));
    }

    /// <summary>
    /// Evaluated lazily, so the items are looked up only as the caller enumerates them; missing
    /// indices are skipped.
    /// </summary>
    public IEnumerable<BaseItemVisual> FindItemsAtTextRange(TextOffsetRange textRange)
    {
        if (textRange.IsValid)
        {
            for (int i = textRange.MinOffset.Index; i <= textRange.MaxOffset.Index; i++)
            {
                BaseItemVisual item = _itemManager.FindVisibleItemAtIndex(i);
                if (item != null)
                {
                    yield return item;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same per-item split as OnSelectionChanged. Example: (2,1)–(4,3) yields item 2 with
    /// 1..Length, item 3 with 0..Length and item 4 with 0..3.
    /// </summary>
    public IEnumerable<(BaseItemVisual visual, TextRange range)> FindItemRangesAtTextRange(TextOffsetRange textRange)
    {
        if (textRange.IsValid)
        {
            for (int i = textRange.MinOffset.Index; i <= textRange.MaxOffset.Index; i++)
            {
                BaseItemVisual item = _itemManager.FindVisibleItemAtIndex(i);
                if (item != null)
                {
                    int @from = 0;
                    int to = item.Length;
                    if (i == textRange.MinOffset.Index)
                    {
                        @from = textRange.MinOffset.Offset;
                    }
                    if (i == textRange.MaxOffset.Index)
                    {
                        to = textRange.MaxOffset.Offset;
                    }
                    yield return (item, new TextRange(@from, to));
                }
            }
        }
    }

    public BaseItemVisual FindItemAtOffset(TextOffset offset)
    {
        return _itemManager.FindVisibleItemAtIndex(offset.Index);
    }

    /// <summary>
    /// The scroll is queued at Render priority, and the lambda reads Caret when it runs, not when
    /// it is queued.
    /// </summary>
    public void ScrollCaretIntoView()
    {
        if (Caret.IsValid && _scrollCaretIntoViewEnabled)
        {
            var item = _itemManager.FindVisibleItemAtIndex(Caret.Index);
            item?.Dispatcher.InvokeAsync(() =>
            {
                Rect caretPosition = item.GetRelativeCaretPosition(Caret.Offset);
                item.BringIntoView(caretPosition);
            }, DispatcherPriority.Render);
        }
    }

    /// <summary>
    /// The horizontal position comes from the anchor's caret rectangle, so repeated up/down steps
    /// with a fixed anchor aim at the same column. The offset is then found by hit-testing that X
    /// at the vertical middle of the target line.
    /// </summary>
    private TextOffset FindOffsetInVerticalDirection(VerticalDirection direction)
    {
        Rect caretPosition = FindItemAtOffset(Selection.Anchor).GetRelativeCaretPosition(Selection.Anchor.Offset);

        TextOffset offset = FindNextVerticalLineOffset(Caret, direction);
        BaseItemVisual item = FindItemAtOffset(offset);
        if (item != null)
        {
            Rect newCaretPosition = item.GetRelativeCaretPosition(offset.Offset);
            var newPosition = new Point(caretPosition.X, newCaretPosition.Y + newCaretPosition.Height / 2);

            int newOffset = item.GetOffsetFromPosition(newPosition);
            return new TextOffset(_itemManager.IndexOf(item), newOffset);
        }

        // Top/bottom of the first/last item
        BaseItemVisual currentItem = FindItemAtOffset(Caret);
        int customOffset = direction == VerticalDirection.UP ? 0 : currentItem.Length;
        return new TextOffset(_itemManager.IndexOf(currentItem), customOffset);
    }

    /// <summary>
    /// Text items know their own line starts. For other items, the loop walks back over preceding
    /// items with exactly the same Bounds.Y, treating them as one visual row, and returns offset 0
    /// of the leftmost. Example: items 3–5 at Y=40 and item 2 at Y=20, with the caret on item 5,
    /// give (3,0). A missing previous item falls back to the next word offset in the current item.
    /// </summary>
    private TextOffset FindStartOfLineOffset(TextOffset caret)
    {
        BaseItemVisual item = _itemManager.FindVisibleItemAtIndex(caret.Index);

        var textItem = item as TextItemVisual;
        if (textItem != null)
        {
            int isOfLineOffset = textItem.GetLineStartOffset(caret.Offset);
            return new TextOffset(caret.Index, isOfLineOffset);
        }

        BaseItemVisual visualItem = item;

        for (int i = caret.Index - 1; i >= 0; i--)
        {
            BaseItemVisual prevItem = _itemManager.FindVisibleItemAtIndex(i);
            if (prevItem == null)
            {
                if (item.TryFindNextWordOffset(caret.Offset, out var offset))
                {
                    return new TextOffset(caret.Index, offset);
                }
                else
                {
                    return caret;
                }
            }
            if (!Equals(prevItem.Bounds.Y, item.Bounds.Y))
            {
                break;
            }
            visualItem = prevItem;
        }

        return new TextOffset(_itemManager.IndexOf(visualItem), 0);
    }

    /// <summary>
    /// This mirrors FindStartOfLineOffset but walks forward over items on the same row and returns
    /// offset 1 of the last one. Example: items 3–5 at Y=40 and item 6 at Y=60, with the caret on
    /// item 3, give (5,1).
    /// </summary>
    private TextOffset FindEndOfLineOffset(TextOffset caret)
    {
        BaseItemVisual item = _itemManager.FindVisibleItemAtIndex(caret.Index);

        var textItem = item as TextItemVisual;
        if (textItem != null)
        {
            int isOfLineOffset = textItem.GetLineEndOffset(caret.Offset);
            return new TextOffset(caret.Index, isOfLineOffset);
        }

        BaseItemVisual visualItem = item;

        for (int i = _itemManager.VisibleItemCount, index = caret.Index + 1; index < i; index++)
        {
            BaseItemVisual nextItem = _itemManager.FindVisibleItemAtIndex(index);
            if (nextItem == null)
            {
                if (item.TryFindNextWordOffset(caret.Offset, out var offset))
                {
                    return new TextOffset(caret.Index, offset);
                }
                return caret;
            }
            if (!Equals(nextItem.Bounds.Y, item.Bounds.Y))
            {
                break;
            }
            visualItem = nextItem;
        }
        return new TextOffset(_itemManager.IndexOf(visualItem), 1);
    }

    /// <summary>
    /// Both the current caret and the target must be valid, so after Invalidate no keyboard
    /// movement takes effect until the caret is set directly.
    /// </summary>
    private void MoveCaret(TextOffset newCaret)
    {
        if (Caret.IsValid && newCaret.IsValid)
        {
            Caret = newCaret;
        }
    }

    /// <summary>
    /// Adds the item bounds, the caret rectangle and scrollOffset. A Y outside
    /// scrollOffset..scrollOffset+viewportHeight is replaced by the middle of the viewport.
    /// Example: with scrollOffset 100 and viewportHeight 400, a Y of 125 is kept, while 600 becomes
    /// 300. Returns (0,0) when the caret is invalid.
    /// </summary>
    public Point GetAbsolutePositionOfCaret(double scrollOffset, double viewportHeight)
    {
        BaseItemVisual item = _itemManager.FindVisibleItemAtIndex(Caret.Index);

        Point newCaretPosition = default(Point);
        if (Caret.IsValid)
        {
            Rect itemPosition = item.Bounds;
            Rect caretPosition = item.GetRelativeCaretPosition(Caret.Offset);
            newCaretPosition = new Point(caretPosition.X + itemPosition.X, itemPosition.Y + caretPosition.Y + scrollOffset);
            if (newCaretPosition.Y < scrollOffset || newCaretPosition.Y > scrollOffset + viewportHeight)
            {
                newCaretPosition = new Point(newCaretPosition.X, scrollOffset + viewportHeight / 2);
            }
        }

        return newCaretPosition;
    }

    public void MoveCaretVertically(Point startPosition, double scrollOffset, double offsetChange, VerticalDirection direction)
    {
        MoveCaret(UpdateRelativePosition(startPosition, scrollOffset, offsetChange, direction));
    }

    public void UpdateSelectionVertically(Point startPosition, double scrollOffset, double offsetChange, VerticalDirection direction)
    {
        UpdateSelection(UpdateRelativePosition(startPosition, scrollOffset, offsetChange, direction));
    }

    /// <summary>
    /// An offsetChange of 0 jumps straight to the note start going UP or to the end of the last
    /// item going DOWN. Otherwise the target point is startPosition moved by offsetChange minus
    /// scrollOffset. Example: start (50,300), change 400 and scroll 200 give (50,500).
    /// </summary>
    private TextOffset UpdateRelativePosition(Point startPosition, double scrollOffset, double offsetChange, VerticalDirection direction)
    {
        if (offsetChange == 0)
        {
            switch (direction)
            {
                case VerticalDirection.UP:
                    return new TextOffset(0, 0);
                case VerticalDirection.DOWN:
                    int lastItemIndex = _itemManager.VisibleItemCount - 1;
                    BaseItemVisual lastItem = _itemManager.FindVisibleItemAtIndex(lastItemIndex);
                    return new TextOffset(lastItemIndex, lastItem.Length);
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }
        }

        var position = new Point(startPosition.X, startPosition.Y + offsetChange - scrollOffset);
        BaseItemVisual item = FindItemAtPosition(position);
        if (item != null)
        {
            Rect itemPosition = item.Bounds;
            double absoluteX = position.X - itemPosition.X;
            double absoluteY = position.Y - itemPosition.Y;
            // The point is made relative to the item and moved one unit down before the offset
            // lookup.
            var relativeToItem = new Point(absoluteX, absoluteY + 1);
            return FindOffsetFromPosition(item, relativeToItem);
        }

        // A point that hits no item gives an invalid offset, so the caret and selection stay put.
        return TextOffset.Invalid;
    }

    /// <summary>
    /// Hit-tests the top-left corner inside the scroll viewer's padding, in editor coordinates.
    /// </summary>
    private TextOffset FindPageStartOffset()
    {
        var point = new Point(ViewportPadding.Left, ViewportPadding.Top);
        return FindTextOffsetAtPosition(point);
    }

    /// <summary>
    /// Hit-tests the bottom-right corner inside the padding; when no item is there, it falls back
    /// to the end of the last visible item.
    /// </summary>
    private TextOffset FindPageEndOffset()
    {
        double x = ViewportWidth - ViewportPadding.Right;
        double y = ViewportHeight - ViewportPadding.Bottom;
        var point = new Point(x, y);

        TextOffset offset = FindTextOffsetAtPosition(point);
        if (!offset.IsValid)
        {
            int lastItemIndex = _itemManager.VisibleItemCount - 1;
            BaseItemVisual lastItem = _itemManager.FindVisibleItemAtIndex(lastItemIndex);
            if (lastItem == null)
            {
                return TextOffset.Invalid;
            }
            int end = lastItem.Length;
            return new TextOffset(lastItemIndex, end);
        }
        return offset;
    }

    /// <summary>
    /// Scrolling is switched off while the action runs and switched on afterwards, even if it was
    /// off before.
    /// </summary>
    public void UpdateWithoutScrollingCaret(Action updateAction)
    {
        _scrollCaretIntoViewEnabled = false;
        updateAction?.Invoke();
        _scrollCaretIntoViewEnabled = true;
    }
}
