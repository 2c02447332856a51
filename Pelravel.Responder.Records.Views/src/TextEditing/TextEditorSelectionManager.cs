/*
 * Tracks the editor's selection and caret as pairs of item index and offset, and turns keyboard,
 * mouse and scroll navigation into new positions. Every assignment to Selection goes through its
 * setter, which clears the per-item selection and caret on the old range, writes them onto the
 * visible visuals of the new range, and scrolls the caret into view when its end moved. Item
 * inserts and removals reported by the item manager shift the caret index so that it follows the
 * same item. Each Move* method computes a target with a Find* helper and applies it either as a
 * collapsed caret or as a new selection end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Records.Views.TextEditing.Models;
using Pelravel.Responder.Records.Views.TextEditing.Visuals;

namespace Pelravel.Responder.Records.Views.TextEditing;

public class TextEditorSelectionManager
{
    private readonly TextEditor           _editor;
    private readonly TextEditorItemManager _itemManager;
    
    /// <summary>
    /// Turned off only while UpdateWithoutScrollingCaret runs its action.
    /// </summary>
    private bool            _scrollCaretIntoViewEnabled = true;
    private SelectionRange  _selection;
    
    /// <summary>
    /// Read live from the editor's ScrollViewer. These values set the hit-test points for page
    /// start and page end.
    /// </summary>
    private double ViewportWidth   => _editor.ScrollViewer.ViewportWidth;
    private double ViewportHeight  => _editor.ScrollViewer.ViewportHeight;
    private Thickness ViewportPadding => _editor.ScrollViewer.Padding;


    /// <summary>
    /// The caret is the selection's End. Setting it collapses the selection to an empty range at
    /// that offset.
    /// </summary>
    public TextOffset Caret
    {
        get => Selection.End;
        set => Selection = new SelectionRange(new TextOffsetRange(value, value));
    }

    public SelectionRange Selection
    {
        get => _selection;
        set
        {
            var oldValue = _selection;
            // Assigning an equal range does nothing, so repeated assignments do not repaint the
            // visuals or queue another scroll.
            if (!Equals(_selection, value))
            {
                _selection = value;
                OnSelectionChanged(oldValue, value);
            }
        }
    }
    
    public TextEditorSelectionManager(TextEditor editor, TextEditorItemManager itemManager)
    {
        _editor        = editor;
        _itemManager   = itemManager;
        _itemManager.CollectionChanged += ItemManagerOnCollectionChanged;
    }

    /// <summary>
    /// Any selection collapses to a caret here. Setting it to Invalid first clears selection state
    /// on the visuals covered by the old range. The following assignment then applies the adjusted
    /// caret to the visual at its new index.
    /// </summary>
    private void ItemManagerOnCollectionChanged(object sender, CollectionChange e)
    {
        var oldCaret = Caret;
        Caret = TextOffset.Invalid;
        switch (e.ChangeType)
        {
            case TextChangeType.Insert:
                Caret = MaintainCaretFromItemChange(oldCaret, e.Index, +1);
                break;
            case TextChangeType.Remove:
                Caret = MaintainCaretFromItemChange(oldCaret, e.Index, -1);
                break;
            case TextChangeType.Reset:
                Caret = TextOffset.Zero;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Example: with the caret at (2,4), an insert at index 1 gives (3,4), and an insert at index 2
    /// also shifts it. An insert at index 5 leaves it unchanged. Removing the caret's own item
    /// moves it to the end of the previous visible item; with the caret at (3,5) and item 2 of
    /// length 10, the result is (2,10), or (0,0) when there is no such item. This runs after the
    /// collection has changed, so changedIndex - 1 still names the preceding item.
    /// </summary>
    private TextOffset MaintainCaretFromItemChange(TextOffset originalCaret, int changedIndex, int caretDiff)
    {
        if (caretDiff < 0 && changedIndex == originalCaret.Index)
        {
            var previousItem = _itemManager.FindVisibleItemAtIndex(changedIndex - 1);
            return previousItem != null ? new TextOffset(changedIndex - 1, previousItem.Length) : TextOffset.Zero;
        }

        if (changedIndex > originalCaret.Index)
            return originalCaret;

        return new TextOffset(originalCaret.Index + caretDiff, originalCaret.Offset);
    }

    private void OnSelectionChanged(SelectionRange oldValue, SelectionRange newValue)
    {
        if (oldValue.IsValid)
        {
            // Clearing covers every index of the old range, because the new range may not overlap
            // it.
            for (int i = oldValue.MinOffset.Index; i <= oldValue.MaxOffset.Index; i++)
            {
                var item = _itemManager.FindVisibleItemAtIndex(i);
                if (item != null)
                {
                    item.Selection = TextRange.Invalid;
                    item.Caret     = -1;
                }
            }
        }

        if (newValue.IsValid)
        {
            for (int i = newValue.MinOffset.Index; i <= newValue.MaxOffset.Index; i++)
            {
                var item = _itemManager.FindVisibleItemAtIndex(i);
                if (item != null)
                {
                    int textLineStart;
                    int textLineEnd;
                    // The first item starts at MinOffset.Offset, inner items are fully selected,
                    // and the last item ends at MaxOffset.Offset. For (1,3)..(3,2) this gives item
                    // 1: 3..Length, item 2: 0..Length, item 3: 0..2.
                    if (i == newValue.MinOffset.Index)
                    {
                        textLineStart = newValue.MinOffset.Offset;
                        textLineEnd   = i == newValue.MaxOffset.Index ? newValue.MaxOffset.Offset : item.Length;
                    }
                    else
                    {
                        textLineStart = 0;
                        textLineEnd   = i == newValue.MaxOffset.Index ? newValue.MaxOffset.Offset : item.Length;
                    }

                    // Only the item holding the selection's End shows a caret. Every other item
                    // gets -1.
                    int caretOffset = i == newValue.End.Index ? newValue.End.Offset : -1;
                
                    item.Selection = new TextRange(textLineStart, textLineEnd);
                    item.Caret     = caretOffset;
                }
            }
        }

        // A scroll is queued only when the caret end moved, not when the anchor alone changed.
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

    public SelectionRange GetAllSelectionRange()
    {
        // Spans from (0,0) to the end of the last visible item. It falls back to Zero if no item
        // is found.
        var lastVisibleItem = _itemManager.FindLastVisibleItem();
        if (lastVisibleItem != null)
            return new SelectionRange(new TextOffsetRange(new TextOffset(0, 0), new TextOffset(_itemManager.IndexOf(lastVisibleItem), lastVisibleItem.Length)));

        return SelectionRange.Zero;
    }

    /// <summary>
    /// Invalid targets are ignored, so a failed lookup leaves the selection as it is. The flag
    /// chooses whether the range is derived with UpdateEndAndAnchor or UpdateEnd.
    /// </summary>
    public void UpdateSelection(TextOffset end, bool updateAnchor = true)
    {
        if (end.IsValid)
        {
            Selection = updateAnchor
                ? Selection.UpdateEndAndAnchor(end)
                : Selection.UpdateEnd(end);
        }
    }

    public bool SelectWordAtPosition(Point relativeTo)
    {
        bool foundWord = false;
        var item       = FindItemAtPosition(relativeTo);
        if (item != null)
        {
            if (item is TextItemVisual textItem)
            {
                // The point passed in only picks the item. The offset inside it comes from the
                // current mouse position relative to that item.
                var caretOffset = FindOffsetFromPosition(item, Mouse.GetPosition(item));
                if (caretOffset.IsValid)
                {
                    int lengthBefore = 0;
                    int lengthAfter  = 0;
                    // Counts alphanumeric characters on each side of the caret. In "foo bar" with
                    // the caret at 5, one character before ('b') and two after ("ar") are counted,
                    // so 4..7 ("bar") is selected. Media items never select a word.
                    for (int i = caretOffset.Offset - 1; i >= 0; i--)
                    {
                        char ch = textItem.Text[i];
                        if (!ch.IsAlphaNumeric())
                            break;

                        lengthBefore++;
                    }
                    for (int i = caretOffset.Offset; i < textItem.Length; i++)
                    {
                        char ch = textItem.Text[i];
                        if (!ch.IsAlphaNumeric())
                            break;

                        lengthAfter++;
                    }

                    int selectionAnchorOffset = Math.Max(caretOffset.Offset - lengthBefore, 0);
                    int selectionEndOffset    = Math.Min(caretOffset.Offset + lengthAfter, textItem.Length);
                    Selection = new SelectionRange(new TextOffset(caretOffset.Index, selectionAnchorOffset), new TextOffset(caretOffset.Index, selectionEndOffset));

                    foundWord = Selection.IsValid;
                }
            }
        }

        return foundWord;
    }

    public void MoveCaretUp() => MoveCaret(FindOffsetInVerticalDirection(VerticalDirection.UP));
    public void MoveCaretDown() => MoveCaret(FindOffsetInVerticalDirection(VerticalDirection.DOWN));
    
    /// <summary>
    /// Each Move* pair shares one lookup: MoveCaret collapses the selection at the target, while
    /// UpdateSelection extends it from the anchor.
    /// </summary>
    public void MoveCaretLeft()      => MoveCaret(FindPreviousOffset(Caret));
    public void MoveSelectionLeft()  => UpdateSelection(FindPreviousOffset(Caret));

    public void MoveCaretRight()     => MoveCaret(FindNextOffset(Caret));
    public void MoveSelectionRight() => UpdateSelection(FindNextOffset(Caret));
    
    public void MoveCaretToPreviousWordStart()      => MoveCaret(FindPreviousWordStartOffset(Caret));
    public void MoveSelectionToPreviousWordStart()  => UpdateSelection(FindPreviousWordStartOffset(Caret));
    
    public void MoveCaretToNextWord()      => MoveCaret(FindStartOfNextWordOffset(Caret));
    public void MoveSelectionToNextWord()  => UpdateSelection(FindStartOfNextWordOffset(Caret));
    
    public void MoveCaretToLineStart()      => MoveCaret(FindStartOfLineOffset(Caret));
    public void MoveSelectionToLineStart()  => UpdateSelection(FindStartOfLineOffset(Caret));
    
    public void MoveCaretToLineEnd()      => MoveCaret(FindEndOfLineOffset(Caret));
    public void MoveSelectionToLineEnd()  => UpdateSelection(FindEndOfLineOffset(Caret));
    
    public void MoveCaretToNoteStart()      => MoveCaret(new TextOffset(0, 0));
    public void MoveSelectionToNoteStart()  => UpdateSelection(new TextOffset(0, 0));

    public void MoveCaretToNoteEnd()        => MoveCaret(FindEndOffset());
    public void MoveSelectionToNoteEnd()    => UpdateSelection(FindEndOffset());
    
    public void MoveCaretToPreviousParagraphStart()      => MoveCaret(FindPreviousParagraphStartOffset(Caret));
    public void MoveSelectionToPreviousParagraphStart()  => UpdateSelection(FindPreviousParagraphStartOffset(Caret));

    public void MoveCaretToNextParagraphStart()        => MoveCaret(FindNextParagraphStartOffset(Caret));
    public void MoveSelectionToNextParagraphStart()    => UpdateSelection(FindNextParagraphStartOffset(Caret));

    public void MoveSelectionToPageStart() => UpdateSelection(FindPageStartOffset());
    public void MoveCaretToPageStart()     => MoveCaret(FindPageStartOffset());

    public void MoveSelectionToPageEnd() => UpdateSelection(FindPageEndOffset());
    public void MoveCaretToPageEnd()       => MoveCaret(FindPageEndOffset());

    private TextOffset FindPreviousParagraphStartOffset(TextOffset caret)
    {
        // The caret's item has to be visible, because its lookup result is used without a null
        // check.
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindPreviousParagraphOffset(caret.Offset, out int paraOffset))
            return new TextOffset(caret.Index, paraOffset);

        if (caret.Index == 0)
            return caret;

        // With no paragraph break before the caret in this item, the search continues from the end
        // of the previous item. It recurses backwards until a break is found or index 0 is
        // reached. A hidden previous item stops it at the start of the current item.
        int prevItemIndex = caret.Index - 1;
        var prevItem          = _itemManager.FindVisibleItemAtIndex(prevItemIndex);
        if (prevItem == null)
            return new TextOffset(caret.Index, 0);
        
        return FindPreviousParagraphStartOffset(new TextOffset(prevItemIndex, prevItem.Length));
    }

    private TextOffset FindNextParagraphStartOffset(TextOffset caret)
    {
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindNextParagraphOffset(caret.Offset, out int paraOffset))
            return new TextOffset(caret.Index, paraOffset);

        // Unlike the backward search, this does not recurse: with no later break in this item, the
        // caret moves to offset 0 of the next item, or stays put on the last visible one.
        if (caret.Index == _itemManager.LastVisibleIndex)
            return caret;

        int nextItemIndex = caret.Index + 1;
        var nextItem          = _itemManager.FindVisibleItemAtIndex(nextItemIndex);
        if (nextItem == null)
            return new TextOffset(caret.Index, 0);
        
        return new TextOffset(nextItemIndex, 0);
    }

    public void MoveSelectionUp()    => UpdateSelection(FindOffsetInVerticalDirection(VerticalDirection.UP), false);
    public void MoveSelectionDown()  => UpdateSelection(FindOffsetInVerticalDirection(VerticalDirection.DOWN), false);

    private TextOffset FindEndOffset()
    {
        int lastIndex = _itemManager.LastVisibleIndex;
        var lastVisibleItem = _itemManager.FindLastVisibleItem();
        if (lastVisibleItem == null)
            return TextOffset.Invalid;

        return new TextOffset(lastIndex, lastVisibleItem.Length);
    }
    
    public TextOffset FindNextVerticalLineOffset(TextOffset offset, VerticalDirection direction)
    {
        // The current text item is tried first, to reach the neighbouring line within the same
        // item.
        var item = FindItemAtOffset(offset) as TextItemVisual;
        if (item != null)
        {
            int? newOffset = item.FindNextTextOffset(offset.Offset, direction);
            if (newOffset.HasValue)
                return new TextOffset(offset.Index, newOffset.Value);
        }

        // The numeric value of the direction is added to the index, so the enum's values set the
        // step. A text neighbour is entered at its last line going up or its first line going
        // down. A non-text neighbour is entered at offset 0, and a missing one gives Invalid.
        int  newOffsetIndex  = offset.Index + (int)direction;
        var newOffsetItem    = _itemManager.FindVisibleItemAtIndex(newOffsetIndex);
        var newOffsetTextItem = newOffsetItem as TextItemVisual;
        if (newOffsetTextItem != null)
        {
            switch (direction)
            {
                case VerticalDirection.UP:
                    return newOffsetTextItem.FindLastTextOffset(newOffsetIndex);
                case VerticalDirection.DOWN:
                    return newOffsetTextItem.FindFirstLineOffset(newOffsetIndex);
            }
        }
        
        if (newOffsetItem != null)
            return new TextOffset(newOffsetIndex, 0);

        return TextOffset.Invalid;
    }

    private TextOffset FindNextIndexLineOffset(TextOffset offset)
    {
        int  newOffsetIndex  = offset.Index + 1;
        var newOffsetItem    = _itemManager.FindVisibleItemAtIndex(newOffsetIndex);
        var newOffsetTextItem = newOffsetItem as TextItemVisual;
        if (newOffsetTextItem != null)
            return newOffsetTextItem.FindFirstLineOffset(newOffsetIndex);
        
        if (newOffsetItem != null)
            return new TextOffset(newOffsetIndex, 0);

        return TextOffset.Invalid;
    }

    public TextOffset FindPreviousOffset(TextOffset offset)
    {
        if (offset.IsValid)
        {
            if (!offset.IsZero)
            {
                // At offset 0 the caret wraps to the end of the previous visible item, so (2,0)
                // becomes (1, Length of item 1). Invalid input, (0,0), or a missing previous item
                // return the input unchanged.
                if (offset.Offset == 0)
                {
                    int previousIndex = offset.Index - 1;
                    var previousItem  = _itemManager.FindVisibleItemAtIndex(previousIndex);
                    if (previousItem != null)
                        return new TextOffset(previousIndex, previousItem.Length);
                }
                else
                {
                    return new TextOffset(offset.Index, offset.Offset - 1);
                }
            }
        }

        return offset;
    }

    public TextOffset FindNextOffset(TextOffset offset)
    {
        var item = _itemManager.FindVisibleItemAtIndex(offset.Index);
        if (item != null)
        {
            int newOffset = offset.Offset + 1;
            // Offset == Length is a valid position after the last character, so the caret only
            // wraps when it would pass Length: (1,Length) becomes (2,0). Comparing against
            // VisibleItemCount keeps it out of a collapsed placeholder.
            if (newOffset > item.Length)
            {
                int newIndex = offset.Index + 1;
                if (newIndex < _itemManager.VisibleItemCount)
                    return new TextOffset(newIndex, 0);
            }
            else
            {
                return new TextOffset(offset.Index, newOffset);
            }
        }

        return offset;
    }

    public TextOffset FindNextEditOffset(TextOffset fromOffset)
    {
        var nextOffset = FindNextOffset(fromOffset);
        // Crossing into the next item gives offset 1 rather than 0; from (1,Length) the result is
        // (2,1).
        if (nextOffset.Index > fromOffset.Index)
            return new TextOffset(nextOffset.Index, 1);
        
        return nextOffset;
    }
    
    public TextOffset FindPreviousEditOffset(TextOffset fromOffset)
    {
        var prevOffset = FindPreviousOffset(fromOffset);
        // Crossing back into the previous item gives Length - 1, clamped to 0, so a previous item
        // of length 5 gives offset 4.
        if (prevOffset.Index < fromOffset.Index)
        {
            var item = _itemManager.FindVisibleItemAtIndex(prevOffset.Index);
            if (item != null)
                return new TextOffset(prevOffset.Index, Math.Max(item.Length - 1, 0));
        }
        
        return prevOffset;
    }
    
    private TextOffset FindPreviousWordStartOffset(TextOffset caret)
    {
        // The caret's item has to be visible. With no earlier word in it, the caret goes to the
        // end of the previous visible item, or stays where it is.
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindPreviousWordOffset(caret.Offset, out int wordOffset))
            return new TextOffset(caret.Index, wordOffset);

        int prevItemIndex = caret.Index - 1;
        var prevItem      = _itemManager.FindVisibleItemAtIndex(prevItemIndex);
        if (prevItem != null)
        {
            return new TextOffset(prevItemIndex, prevItem.Length);
        }

        return caret;
    }

    private TextOffset FindStartOfNextWordOffset(TextOffset caret)
    {
        // With no later word in the item, the caret goes to offset 0 of the next visible item, or
        // stays where it is on the last one.
        if (_itemManager.FindVisibleItemAtIndex(caret.Index).TryFindNextWordOffset(caret.Offset, out int wordOffset))
            return new TextOffset(caret.Index, wordOffset);

        int nextItemIndex = caret.Index + 1;
        if (_itemManager.FindVisibleItemAtIndex(nextItemIndex) != null)
        {
            return new TextOffset(nextItemIndex, 0);
        }

        return caret;
    }
    

    public TextOffset FindTextOffsetAtPosition(Point relativeToEditor)
    {
        var item = FindItemAtPosition(relativeToEditor);
        if (item != null)
        {
            // The point is in editor coordinates. It is translated into the hit item's own
            // coordinates before asking for an offset.
            var relativeToItem = _editor.TranslatePoint(relativeToEditor, item);
            return FindOffsetFromPosition(item, relativeToItem);
        }
        
        return TextOffset.Invalid;
    }

    public TextOffset FindOffsetFromPosition(BaseItemVisual item, Point position)
    {
        if (item != null)
        {
            int offset = item.GetOffsetFromPosition(position);
            // The item reports a negative offset when the point maps to no position, and that
            // becomes Invalid.
            if (offset >= 0)
                return new TextOffset(_itemManager.IndexOf(item), offset);
        }
        
        return TextOffset.Invalid;
    }

    public TextOffset FindOffsetFromPosition(Point position)
    {
        if (_itemManager.VisibleItemCount > 0)
        {
            // Among visible items that pass IntersectsOnHorizontalAxis, the last one whose left
            // edge is at or before X is chosen. With no match, the last visible item is used. The
            // offset then comes from the item's editor-coordinate conversion.
            var item = _itemManager.VisibleItems.Where(x => x.IntersectsOnHorizontalAxis(position))
                                   .LastOrDefault(x => x.Bounds.X <= position.X) ?? _itemManager.FindLastVisibleItem();

            if (item != null)
            {
                int index  = _itemManager.IndexOf(item);
                int offset = item.GetOffsetFromEditorPosition(position);
                return new TextOffset(index, offset);
            }
        }

        return TextOffset.Invalid;
    }

    public BaseItemVisual FindItemAtPosition(Point position)
    {
        // Returns the first visible item whose Bounds contain the point, or null for a point in a
        // gap.
        return _itemManager.VisibleItems
                           .FirstOrDefault(x => x.Bounds.Contains(position));
    }

    public IEnumerable<BaseItemVisual> FindItemsAtTextRange(TextOffsetRange textRange)
    {
        if (textRange.IsValid)
        {
            for (int i = textRange.MinOffset.Index; i <= textRange.MaxOffset.Index; i++)
            {
                var item = _itemManager.FindVisibleItemAtIndex(i);
                if (item != null)
                    yield return item;
            }
        }
    }

    public IEnumerable<(BaseItemVisual, TextRange)> FindItemRangesAtTextRange(TextOffsetRange textRange)
    {
        if (textRange.IsValid)
        {
            for (int i = textRange.MinOffset.Index; i <= textRange.MaxOffset.Index; i++)
            {
                var item = _itemManager.FindVisibleItemAtIndex(i);
                if (item != null)
                {
                    // Each item is sliced the same way as in OnSelectionChanged. Only the first
                    // and last items of the range are cut at its offsets, and items in between
                    // cover 0..Length.
                    int min = 0;
                    int max = item.Length;
                    if (i == textRange.MinOffset.Index)
                        min = textRange.MinOffset.Offset;
                    if (i == textRange.MaxOffset.Index)
                        max = textRange.MaxOffset.Offset;

                    yield return (item, new TextRange(min, max));
                }
            }
        }
    }

    public BaseItemVisual FindItemAtOffset(TextOffset offset)
    {
        return _itemManager.FindVisibleItemAtIndex(offset.Index);
    }

    public void ScrollCaretIntoView()
    {
        if (Caret.IsValid && _scrollCaretIntoViewEnabled)
        {
            var item = _itemManager.FindVisibleItemAtIndex(Caret.Index);
            // The scroll is queued at Render priority. Caret is read again when the callback runs,
            // so it uses the offset current at that time, on the item captured now.
            item?.Dispatcher.InvokeAsync(() =>
            {
                var caretRect = item.GetRelativeCaretPosition(Caret.Offset);
                item.BringIntoView(caretRect);
                
            }, DispatcherPriority.Render);
        }
    }

    private TextOffset FindOffsetInVerticalDirection(VerticalDirection direction)
    {
        // The X position comes from the selection anchor's caret rectangle, so repeated vertical
        // moves keep the column where the selection started.
        var selectionItem = FindItemAtOffset(Selection.Anchor);
        var selCaretRect  = selectionItem.GetRelativeCaretPosition(Selection.Anchor.Offset);

        var newOffset = FindNextVerticalLineOffset(Caret, direction);
        var newItem   = FindItemAtOffset(newOffset);
        if (newItem != null)
        {
            var newCaretSize        = newItem.GetRelativeCaretPosition(newOffset.Offset);
            // The target item is hit-tested at the anchor's X and at the vertical middle of the
            // target caret rectangle, which keeps the same column on the new line.
            var newMiddlePosition   = new Point(selCaretRect.X, newCaretSize.Y + (newCaretSize.Height / 2));
            int positionInNewOffset = newItem.GetOffsetFromPosition(newMiddlePosition);

            return new TextOffset(_itemManager.IndexOf(newItem), positionInNewOffset);
        }

        var caretItem = FindItemAtOffset(Caret);
        // When there is no line to move to, the caret goes to the start of its item going up or to
        // its end going down.
        int endOfLine = direction == VerticalDirection.UP
            ? 0
            : caretItem.Length;
        
        return new TextOffset(_itemManager.IndexOf(caretItem), endOfLine);
    }
    
    private TextOffset FindStartOfLineOffset(TextOffset caret)
    {
        var item = _itemManager.FindVisibleItemAtIndex(caret.Index);
        if (item is TextItemVisual textItem)
        {
            int lineOffset = textItem.GetLineStartOffset(caret.Offset);
            return new TextOffset(caret.Index, lineOffset);
        }

        // For non-text items the loop walks backwards over items with exactly the same Bounds.Y,
        // which places them on one row. It returns offset 0 of the leftmost item in that row. A
        // hidden item along the way ends the walk with the current item's next word offset or the
        // unchanged caret.
        var lastItem = item;
        
        for (int i = caret.Index - 1; i >= 0; i--)
        {
            var previousItem = _itemManager.FindVisibleItemAtIndex(i);
            if (previousItem == null)
            {
                if (item.TryFindNextWordOffset(caret.Offset, out int wordOffset))
                    return new TextOffset(caret.Index, wordOffset);
                
                return caret;
            }

            if (!Equals(previousItem.Bounds.Y, item.Bounds.Y))
                break;

            lastItem = previousItem;
        }

        return new TextOffset(_itemManager.IndexOf(lastItem), 0);
    }

    private TextOffset FindEndOfLineOffset(TextOffset caret)
    {
        var item = _itemManager.FindVisibleItemAtIndex(caret.Index);
        if (item is TextItemVisual textItem)
        {
            int lineOffset = textItem.GetLineEndOffset(caret.Offset);
            return new TextOffset(caret.Index, lineOffset);
        }

        // This mirrors the line-start walk, moving forwards over items with exactly the same
        // Bounds.Y. It returns offset 1 of the last item in the row.
        var lastItem = item;
        
        int count = _itemManager.VisibleItemCount;
        for (int i = caret.Index + 1; i < count; i++)
        {
            var nextItem = _itemManager.FindVisibleItemAtIndex(i);
            if (nextItem == null)
            {
                if (item.TryFindNextWordOffset(caret.Offset, out int wordOffset))
                    return new TextOffset(caret.Index, wordOffset);
                
                return caret;
            }

            if (!Equals(nextItem.Bounds.Y, item.Bounds.Y))
                break;

            lastItem = nextItem;
        }

        return new TextOffset(_itemManager.IndexOf(lastItem), 1);
    }

    private void MoveCaret(TextOffset newCaret)
    {
        // The move happens only when both the current caret and the target are valid. An Invalid
        // result from a Find* helper therefore leaves the caret where it is.
        if (Caret.IsValid && newCaret.IsValid)
            Caret = newCaret;
    }

    public Point GetAbsolutePositionOfCaret(double scrollOffset, double viewportHeight)
    {
        var item  = _itemManager.FindVisibleItemAtIndex(Caret.Index);
        if (Caret.IsValid)
        {
            var itemRect  = item.Bounds;
            var caretRect = item.GetRelativeCaretPosition(Caret.Offset);
            // The result is the item's bounds plus the caret rectangle plus scrollOffset. If that
            // falls outside scrollOffset..scrollOffset+viewportHeight, Y is moved to mid-viewport.
            // Example: scrollOffset 100, viewport 400, item Y -80, caret Y 10 gives 30, which
            // becomes 300.
            var caretPos  = new Point(caretRect.X + itemRect.X, itemRect.Y + caretRect.Y + scrollOffset);
            if (caretPos.Y < scrollOffset || caretPos.Y > scrollOffset + viewportHeight)
            {
                caretPos = new Point(caretPos.X, scrollOffset + (viewportHeight / 2d));
            }

            return caretPos;
        }

        // An invalid caret yields the default point (0,0).
        return default;
    }
    
    public void MoveCaretVertically(Point startPosition, double scrollOffset, double offsetChange, VerticalDirection direction)
    {
        MoveCaret(UpdateRelativePosition(startPosition, scrollOffset, offsetChange, direction));
    }
    
    public void UpdateSelectionVertically(Point startPosition, double scrollOffset, double offsetChange, VerticalDirection direction)
    {
        UpdateSelection(UpdateRelativePosition(startPosition, scrollOffset, offsetChange, direction));
    }
    
    private TextOffset UpdateRelativePosition(Point startPosition, double scrollOffset, double offsetChange, VerticalDirection direction)
    {
        // With no offset change, going up targets (0,0) and going down targets the end of the last
        // visible item.
        if (offsetChange == 0)
        {
            switch (direction)
            {
                case VerticalDirection.UP:
                    return new TextOffset(0, 0);
                case VerticalDirection.DOWN:
                    int lastIndex = _itemManager.VisibleItemCount - 1;
                    var lastItem = _itemManager.FindVisibleItemAtIndex(lastIndex);
                    return new TextOffset(lastIndex, lastItem.Length);
                default:
                    throw new ArgumentOutOfRangeException(nameof(direction), direction, null);
            }
        }
        else
        {
            // The start point is moved by offsetChange minus scrollOffset, then hit-tested. The
            // result is converted into coordinates relative to the hit item, with its height
            // nudged one unit down. Invalid is returned when no item is under the point.
            var mousePosition = new Point(startPosition.X, startPosition.Y + offsetChange - scrollOffset);
            var newCaretItem  = FindItemAtPosition(mousePosition);
            if (newCaretItem != null)
            {
                var itemBounds    = newCaretItem.Bounds;
                var relativeMouse = mousePosition.X - itemBounds.X;
                var heightMouse   = mousePosition.Y - itemBounds.Y;
                var relativePoint = new Point(relativeMouse, heightMouse + 1);

                return FindOffsetFromPosition(newCaretItem, relativePoint);
            }
        }

        return TextOffset.Invalid;
    }

    private TextOffset FindPageStartOffset()
    {
        // Hit-tests the top-left corner inside the scroll viewer's padding, in editor coordinates.
        var topLeft = new Point(ViewportPadding.Left, ViewportPadding.Top);
        return FindTextOffsetAtPosition(topLeft);
    }

    private TextOffset FindPageEndOffset()
    {
        double paddedWidth  = ViewportWidth - ViewportPadding.Right;
        double paddedHeight = ViewportHeight - ViewportPadding.Bottom;
        var bottomRight = new Point(paddedWidth, paddedHeight);
        var offset = FindTextOffsetAtPosition(bottomRight);
        // When nothing lies under the padded bottom-right corner, for example below short content,
        // the end of the last visible item is used instead.
        if (!offset.IsValid)
        {
            var lastIndex = _itemManager.VisibleItemCount - 1;
            var lastVisibleItem = _itemManager.FindVisibleItemAtIndex(lastIndex);
            if (lastVisibleItem == null)
                return TextOffset.Invalid;
            return new TextOffset(lastIndex, lastVisibleItem.Length);
        }
        
        return offset;
    }

    public void UpdateWithoutScrollingCaret(Action updateAction)
    {
        // Caret changes made inside the action queue no scroll. The flag is turned back on
        // afterwards, so later selection changes scroll normally.
        _scrollCaretIntoViewEnabled = false;
        
        updateAction?.Invoke();
        
        _scrollCaretIntoViewEnabled = true;
    }
}
