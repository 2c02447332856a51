/*
 * Translates WPF preview key-down events into caret, selection, scroll and delete commands for a
 * text editor. Each recognized key reads the Ctrl and Shift state from the global
 * Keyboard.Modifiers at the moment of the call, not from the event arguments. It then picks one
 * action on the selection manager or the editor and marks the event handled, so WPF's default
 * handling for that key does not also run. Apart from the two collaborators passed to the
 * constructor, the handler holds no state, and keys with no case in the switch leave the event
 * untouched.
 */
using System.Windows.Input;

namespace Pelravel.Responder.Records.Views.TextEditing;

public class TextEditorKeyPressHandler
{
   private readonly TextEditor _textEditor;
   private readonly TextEditorSelectionManager _selectionManager;

   public TextEditorKeyPressHandler(TextEditor textEditor,
      TextEditorSelectionManager selectionManager)
   {
      _textEditor = textEditor;
      _selectionManager = selectionManager;
   }

   /// <summary>
   /// In every arrow, Home, End and page case, the combined Ctrl+Shift test comes first because a
   /// bare Ctrl test would also match while Shift is held; reordering the branches would make
   /// Ctrl+Shift act like Ctrl alone.
   /// </summary>
   public void OnPreviewKeyDown(KeyEventArgs e)
   {
      switch (e.Key)
      {
         case Key.Back:
            if (IsCtrlPressed())
            {
               // With nothing selected, Ctrl+Backspace first stretches the selection back to the
               // previous word start, so the OnDelete call that follows works on that span. With
               // an existing selection, the selection is passed to OnDelete as it stands.
               if (!_selectionManager.Selection.HasLength)
               {
                  _selectionManager.MoveSelectionToPreviousWordStart();
               }

               _textEditor.OnDelete();
            }
            else
            {
               _textEditor.OnBackspace();
            }

            e.Handled = true;
            break;

         case Key.Up:
            if (IsCtrlPressed() && IsShiftPressed())
            {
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

         // Ctrl and Ctrl+Shift go to the page start through the selection manager. Shift alone and
         // no modifier both scroll, differing only in the flag passed to ScrollPageUp, which is
         // true when Shift is held.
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

         // Mirrors the PageUp case, with page end and ScrollPageDown.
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
            // Escape puts the caret at the current selection's end. The event is consumed even
            // when nothing is selected.
            _selectionManager.Caret = _selectionManager.Selection.End;
            e.Handled = true;
            break;

         case Key.Delete:
            if (IsCtrlPressed())
            {
               // Ctrl+Delete is the forward counterpart of Ctrl+Backspace: an empty selection is
               // first stretched to the next word before OnDelete runs.
               if (!_selectionManager.Selection.HasLength)
               {
                  _selectionManager.MoveSelectionToNextWord();
               }

               _textEditor.OnDelete();
            }
            else if (IsShiftPressed())
            {
               // Shift+Delete is the only branch that calls OnDeleteSelection rather than
               // OnDelete.
               _textEditor.OnDeleteSelection();
            }
            else
            {
               _textEditor.OnDelete();
            }

            e.Handled = true;
            break;

         case Key.A:
            // Only Ctrl+A sets Handled. A plain A press is left unhandled so normal processing
            // continues. Because the test is a bitmask check, Ctrl+Shift+A also selects all.
            if (IsModifierPressed(ModifierKeys.Control))
            {
               _selectionManager.SelectAll();
               e.Handled = true;
            }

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
      // The mask tests one flag and ignores the others. For example, with Ctrl and Alt held,
      // Modifiers & Control is nonzero, so Ctrl still counts as pressed. As a result, Alt never
      // changes which branch runs.
      return (Keyboard.Modifiers & key) != 0;
   }
}
