/*
 * Translates navigation and delete keys from the editor's PreviewKeyDown into calls on the
 * selection manager or the editor. The action is chosen by which of Ctrl and Shift are held. Ctrl
 * picks the larger unit (word, paragraph, note or page), and Shift extends the selection instead
 * of moving the caret. Every key handled here sets Handled so the event stops routing to later
 * handlers; keys not listed pass through untouched.
 */
using System.Windows.Input;

namespace Pelravel.Responder.App.Views.Records.TextEditing;

public class TextEditorKeyPressHandler
{
    private readonly TextEditor _textEditor;
    private readonly TextEditorSelectionManager _selectionManager;

    public TextEditorKeyPressHandler(TextEditor textEditor, TextEditorSelectionManager selectionManager)
    {
        _textEditor = textEditor;
        _selectionManager = selectionManager;
    }

    public void OnPreviewKeyDown(KeyEventArgs e)
    {
        switch (e.Key)
        {
            case Key.Delete:

                if (IsCtrlPressed())
                {
                    // With nothing selected, the selection is first extended to the next word, so
                    // the following delete removes that word. An existing selection is deleted as
                    // it is.
                    if (!_selectionManager.Selection.HasLength)
                    {
                        _selectionManager.MoveSelectionToNextWord();
                    }
                    _textEditor.OnDelete();
                }
                else if (IsShiftPressed())
                {
                    // Shift+Delete goes to a separate editor entry point from plain Delete.
                    _textEditor.OnDeleteSelection();
                }
                else
                {
                    _textEditor.OnDelete();
                }
                e.Handled = true;
                break;

            case Key.Back:

                if (IsCtrlPressed())
                {
                    // This mirrors Ctrl+Delete backwards: an empty selection is widened back to
                    // the previous word start before deleting.
                    if (!_selectionManager.Selection.HasLength)
                    {
                        _selectionManager.MoveSelectionToPreviousWordStart();
                    }
                    _textEditor.OnDelete();
                }
                else
                {
                    // Plain Backspace uses the editor's own backspace handling instead of a
                    // selection move followed by a delete.
                    _textEditor.OnBackspace();
                }
                e.Handled = true;
                break;

            case Key.Up:

                // The Ctrl+Shift case is tested first because the Ctrl-only branch would otherwise
                // also match it; the arrow, Home, End and page keys below follow the same order.
                if (IsCtrlPressed() && IsShiftPressed())
                {
                    // Ctrl jumps by paragraph start, and adding Shift extends the selection to
                    // that point.
                    _selectionManager.MoveSelectionToPreviousParagraphStart();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToPreviousParagraphStart();
                }
                else if (IsShiftPressed())
                {
                    _selectionManager.MoveSelectionUp();
                }
                else
                {
                    _selectionManager.MoveCaretUp();
                }
                e.Handled = true;
                break;

            case Key.Down:

                if (IsCtrlPressed() && IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToNextParagraphStart();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToNextParagraphStart();
                }
                else if (IsShiftPressed())
                {
                    _selectionManager.MoveSelectionDown();
                }
                else
                {
                    _selectionManager.MoveCaretDown();
                }
                e.Handled = true;
                break;

            case Key.Left:

                if (IsCtrlPressed() && IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToPreviousWordStart();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToPreviousWordStart();
                }
                else if (IsShiftPressed())
                {
                    _selectionManager.MoveSelectionLeft();
                }
                else
                {
                    _selectionManager.MoveCaretLeft();
                }
                e.Handled = true;
                break;

            case Key.Right:

                if (IsCtrlPressed() && IsShiftPressed())
                {
                    // Ctrl+Right targets the next word rather than the end of the current one, the
                    // same target Ctrl+Delete uses.
                    _selectionManager.MoveSelectionToNextWord();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToNextWord();
                }
                else if (IsShiftPressed())
                {
                    _selectionManager.MoveSelectionRight();
                }
                else
                {
                    _selectionManager.MoveCaretRight();
                }
                e.Handled = true;
                break;

            case Key.Home:

                // Ctrl widens Home and End from the current line to the whole note.
                if (IsCtrlPressed() && IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToNoteStart();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToNoteStart();
                }
                else if (IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToLineStart();
                }
                else
                {
                    _selectionManager.MoveCaretToLineStart();
                }
                e.Handled = true;
                break;

            case Key.End:

                if (IsCtrlPressed() && IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToNoteEnd();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToNoteEnd();
                }
                else if (IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToLineEnd();
                }
                else
                {
                    _selectionManager.MoveCaretToLineEnd();
                }
                e.Handled = true;
                break;

            case Key.PageUp:

                if (IsCtrlPressed() && IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToPageStart();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToPageStart();
                }
                else if (IsShiftPressed())
                {
                    _textEditor.ScrollPageUp(true);
                }
                else
                {
                    _textEditor.ScrollPageUp(false);
                }
                e.Handled = true;
                break;

            case Key.PageDown:

                if (IsCtrlPressed() && IsShiftPressed())
                {
                    _selectionManager.MoveSelectionToPageEnd();
                }
                else if (IsCtrlPressed())
                {
                    _selectionManager.MoveCaretToPageEnd();
                }
                else if (IsShiftPressed())
                {
                    _textEditor.ScrollPageDown(true);
                }
                else
                {
                    _textEditor.ScrollPageDown(false);
                }
                e.Handled = true;
                break;

            case Key.Escape:

                // Collapses the selection by placing the caret at its End; for example, a
                // selection from 2 to 7 leaves the caret at 7.
                _selectionManager.Caret = _selectionManager.Selection.End;

                e.Handled = true;
                break;

            // Only Ctrl+A is claimed. A on its own falls out of the switch unhandled, so typing
            // still reaches the editor.
            case Key.A when IsCtrlPressed():

                _selectionManager.SelectAll();

                e.Handled = true;
                break;
        }
    }

    private static bool IsShiftPressed()
    {
        return IsModifierPressed(ModifierKeys.Shift);
    }

    private static bool IsCtrlPressed()
    {
        return IsModifierPressed(ModifierKeys.Control);
    }

    private static bool IsModifierPressed(ModifierKeys key)
    {
        // This is a bitwise test, so Ctrl+Shift counts as both Ctrl pressed and Shift pressed.
        // Other modifiers are ignored, so Ctrl+Alt+Left still acts as Ctrl+Left.
        return (Keyboard.Modifiers & key) != 0;
    }
}
