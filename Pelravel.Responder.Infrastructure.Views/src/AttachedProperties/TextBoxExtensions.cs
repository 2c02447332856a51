/*
 * Attached properties that add behaviour to text boxes and buttons from XAML: a regex mask that
 * vets typed, space and pasted input, a clear action for a button inside a text box's visual tree,
 * triple-click select-all, and a tagged cut/copy/paste context menu. Each change callback detaches
 * its handler before attaching it again when the new value calls for it, so setting a property
 * many times never stacks subscriptions. All mask handlers follow one path: GetProposedText builds
 * the text the edit would produce, GetMaskExpression supplies the regex, and the edit is blocked
 * when the text fails to match. Watermark and IsClearButtonEnabled only store a value and attach
 * no behaviour.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Util.Shortcut;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;
using Pelravel.Responder.Infrastructure.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Shortcuts;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties
{
    /// <summary>
    ///     This class implements textbox extension dependency properties: <br></br>
    ///     - Watermark <br></br>
    ///     - IsTextBoxClearBtn;
    /// </summary>
    public static class TextBoxExtensions
    {
        #region Private constants

        /// <summary>
        /// Marks menus built by CreateStandardContextMenu through their Tag, so
        /// OnAttachStandardContextMenu can tell its own menu apart from any other menu.
        /// </summary>
        private const string StandardMenuTag = "Standard context menu";

        #endregion

        #region Watermark Property

        /// <summary>
        /// Stored only: the metadata has no change callback, so this class never reacts to the
        /// value.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.RegisterAttached(
                "Watermark",
                typeof (string),
                typeof (TextBoxExtensions),
                new FrameworkPropertyMetadata((PropertyChangedCallback) null));

        public static void SetWatermark(UIElement element, string value)
        {
            element.SetValue(WatermarkProperty, value);
        }

        public static string GetWatermark(UIElement element)
        {
            return (string) element.GetValue(WatermarkProperty);
        }

        #endregion

        #region Mask Property

        /// <summary>
        /// Defaults to an empty string, which OnMaskChanged treats as no mask, so no input handlers
        /// are attached until a non-blank pattern is set.
        /// </summary>
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.RegisterAttached(
                "Mask",
                typeof (string),
                typeof (TextBoxExtensions),
                new FrameworkPropertyMetadata("", OnMaskChanged));

        public static void SetMask(UIElement element, string value)
        {
            element.SetValue(MaskProperty, value);
        }

        public static string GetMask(UIElement element)
        {
            return (string) element.GetValue(MaskProperty);
        }

        #endregion

        #region IsTextBoxClearBtn Property

        /// <summary>
        /// Only has an effect on a Button, because OnIsTextBoxClearBtnChanged ignores every other
        /// element type.
        /// </summary>
        public static readonly DependencyProperty IsTextBoxClearBtnProperty =
            DependencyProperty.RegisterAttached(
                "IsTextBoxClearBtn",
                typeof (bool),
                typeof (TextBoxExtensions),
                new FrameworkPropertyMetadata(false, OnIsTextBoxClearBtnChanged));

        #endregion

        #region IsClearButtonEnabled Property

        /// <summary>
        /// Plain stored flag with no callback; unlike IsTextBoxClearBtn it wires up no click
        /// behaviour.
        /// </summary>
        public static readonly DependencyProperty IsClearButtonEnabledProperty = DependencyProperty.RegisterAttached(
            "IsClearButtonEnabled", typeof (bool), typeof (TextBoxExtensions), new PropertyMetadata(false));

        public static void SetIsTextBoxClearBtn(UIElement element, bool value)
        {
            element.SetValue(IsTextBoxClearBtnProperty, value);
        }

        public static bool GetIsTextBoxClearBtn(UIElement element)
        {
            return (bool) element.GetValue(IsTextBoxClearBtnProperty);
        }

        public static void SetIsClearButtonEnabled(DependencyObject element, bool value)
        {
            element.SetValue(IsClearButtonEnabledProperty, value);
        }

        public static bool GetIsClearButtonEnabled(DependencyObject element)
        {
            return (bool) element.GetValue(IsClearButtonEnabledProperty);
        }

        #endregion

        #region IsTripleClickSelectable Property

        public static readonly DependencyProperty IsTripleClickSelectableProperty =
            DependencyProperty.RegisterAttached(
                "IsTripleClickSelectable",
                typeof (bool),
                typeof (TextBoxExtensions),
                new FrameworkPropertyMetadata(false, OnIsTripleClickSelectableChanged));

        public static void SetIsTripleClickSelectable(UIElement element, bool value)
        {
            element.SetValue(IsTripleClickSelectableProperty, value);
        }

        public static bool GetIsTripleClickSelectable(UIElement element)
        {
            return (bool) element.GetValue(IsTripleClickSelectableProperty);
        }

        #endregion

        #region AttachStandardContextMenu Property

        /// <summary>
        /// Only a true value on a TextBox or RichTextBox does anything; setting it back to false
        /// leaves an attached menu in place.
        /// </summary>
        public static readonly DependencyProperty AttachStandardContextMenuProperty =
            DependencyProperty.RegisterAttached(
                "AttachStandardContextMenu",
                typeof (bool),
                typeof (TextBoxExtensions),
                new FrameworkPropertyMetadata(false, OnAttachStandardContextMenu));

        public static void SetAttachStandardContextMenu(UIElement element, bool value)
        {
            element.SetValue(AttachStandardContextMenuProperty, value);
        }

        public static bool GetAttachStandardContextMenu(UIElement element)
        {
            return (bool) element.GetValue(AttachStandardContextMenuProperty);
        }

        #endregion

        #region TextBoxTripleClickOnPreviewMouseDown Method

        /// <summary>
        /// Removing an unattached handler does nothing, so removing first guarantees at most one
        /// subscription per text box however often the value is set.
        /// </summary>
        private static void OnIsTripleClickSelectableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox)
            {
                textBox.PreviewMouseDown -= TextBoxTripleClickOnPreviewMouseDown;
                if ((bool) e.NewValue)
                    textBox.PreviewMouseDown += TextBoxTripleClickOnPreviewMouseDown;
            }
        }

        /// <summary>
        /// PreviewMouseDown tunnels ahead of the text box's own mouse handling; only the third
        /// click of a sequence selects all text. Single and double clicks fall through untouched,
        /// and the event is never marked handled.
        /// </summary>
        private static void TextBoxTripleClickOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount != 3)
                return;

            if (sender is TextBox textBox)
                textBox.SelectAll();
        }

        #endregion

        #region TextBoxOnPreviewKeyDown Method

        /// <summary>
        /// Non-TextBox targets are ignored. A null or whitespace mask leaves all three handlers
        /// detached, so clearing the mask turns filtering off completely.
        /// </summary>
        private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TextBox textBox))
                return;

            var mask = e.NewValue as string;

            //remove, so it can't be attached more than once            
            textBox.PreviewTextInput -= TextBoxOnPreviewTextInput;
            textBox.PreviewKeyDown -= TextBoxOnPreviewKeyDown;
            DataObject.RemovePastingHandler(textBox, Pasting);

            if (!string.IsNullOrWhiteSpace(mask))
            {
                textBox.PreviewTextInput += TextBoxOnPreviewTextInput;
                textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;
                DataObject.AddPastingHandler(textBox, Pasting);
            }
        }

        /// <summary>
        /// Only the space key is checked here, by key code, as if a single space were typed at the
        /// caret. Other keys, including Back and Delete, get no check, so the mask limits
        /// insertions but not deletions.
        /// </summary>
        private static void TextBoxOnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox textBox))
                return;

            var regex = GetMaskExpression(textBox);
            if (regex is not null && e.Key == Key.Space)
            {
                var proposedText = GetProposedText(textBox, " ");
                if (!regex.IsMatch(proposedText))
                    e.Handled = true;
            }
        }

        #endregion

        #region TextBoxOnPreviewTextInput Method

        /// <summary>
        /// Runs for each text composition and tests e.Text as if it replaced the current selection.
        /// Example with mask ^\d{0,3}$: text "12" with caret at 2; typing "3" proposes "123" and
        /// passes, while typing "a" proposes "12a", fails, and Handled swallows the input.
        /// </summary>
        private static void TextBoxOnPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!(sender is TextBox textBox))
                return;

            var regex = GetMaskExpression(textBox);
            if (regex is not null)
            {
                var proposedText = GetProposedText(textBox, e.Text);
                if (!regex.IsMatch(proposedText))
                    e.Handled = true;
            }
        }

        #endregion

        #region Pasting Method

        /// <summary>
        /// Cancels the paste when the mask rejects the resulting text, and also when the clipboard
        /// data has no string form, so with a mask set only text can be pasted. Without a mask the
        /// paste is never cancelled here.
        /// </summary>
        private static void Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (!(sender is TextBox textBox))
                return;

            var regex = GetMaskExpression(textBox);
            if (regex is not null)
            {
                if (e.DataObject.GetDataPresent(typeof (string)))
                {
                    var text = e.DataObject.GetData(typeof (string)) as string;
                    var proposedText = GetProposedText(textBox, text);
                    if (!regex.IsMatch(proposedText))
                    {
                        e.CancelCommand();
                    }
                }
                else
                {
                    e.CancelCommand();
                }
            }
        }

        #endregion

        #region GetProposedText Method

        /// <summary>
        /// Simulates the edit by removing the selected span and then inserting newText at
        /// CaretIndex. Example: text "abcd", selection start 1 and length 2, caret 1, newText "X"
        /// gives "ad" and then "aXd".
        /// </summary>
        private static string GetProposedText(TextBox textBox, string newText)
        {
            var proposedText = textBox.Text;
            //delete selection if any
            if (textBox.SelectionStart != -1)
                proposedText = proposedText.Remove(textBox.SelectionStart, textBox.SelectionLength);
            //insert new text
            proposedText = proposedText.Insert(textBox.CaretIndex, newText);
            return proposedText;
        }

        #endregion

        #region GetMaskExpression Method

        /// <summary>
        /// Returns null when the mask is null or blank; otherwise builds a new Regex from the mask
        /// on every call. IgnorePatternWhitespace makes unescaped spaces in the pattern
        /// meaningless, so a literal space needs \s, [ ] or an escaped space. IsMatch succeeds on
        /// any substring match unless the mask is anchored with ^ and $.
        /// </summary>
        public static Regex GetMaskExpression(TextBox textBox)
        {
            var mask = GetMask(textBox);
            if (!string.IsNullOrWhiteSpace(mask))
            {
                return new Regex(mask, RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);
            }

            return null;
        }

        #endregion

        #region OnIsTextBoxClearBtnChanged Method

        /// <summary>
        /// Uses the same detach-then-attach pattern as the other callbacks, keeping one Click
        /// subscription per button.
        /// </summary>
        private static void OnIsTextBoxClearBtnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Button btn)
            {
                btn.Click -= TextBoxClearBtnOnClick;
                if ((bool) e.NewValue)
                {
                    btn.Click += TextBoxClearBtnOnClick;
                }
            }
        }

        #endregion

        #region TextBoxClearBtnOnClick Method

        /// <summary>
        /// The clicked button is the sender. The TextBox that UIHelper.FindVisualParent returns for
        /// it is cleared, and nothing happens when it returns null.
        /// </summary>
        private static void TextBoxClearBtnOnClick(object sender, RoutedEventArgs e)
        {
            var parent = UIHelper.FindVisualParent<TextBox>(sender as DependencyObject);
            parent?.Clear();
        }

        #endregion

        #region OnAttachStandardContextMenu Method

        /// <summary>
        /// A menu already tagged as standard is kept, so repeated true values build no new menu.
        /// Any other existing menu, including a custom one, is replaced.
        /// </summary>
        private static void OnAttachStandardContextMenu(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBox textBox
                && (bool) e.NewValue
                && !IsStandardContextMenuAttached(textBox))
            {
                textBox.ContextMenu = CreateStandardContextMenu();
            }
            else if (d is RichTextBox richTextBox
                     && (bool) e.NewValue
                     && !IsStandardContextMenuAttached(richTextBox))
            {
                richTextBox.ContextMenu = CreateStandardContextMenu();
            }
        }

        #endregion

        #region IsStandardContextMenuAttached Method

        /// <summary>
        /// True only when the menu's Tag is exactly the StandardMenuTag string; a missing menu or a
        /// Tag that is not a string gives false.
        /// </summary>
        private static bool IsStandardContextMenuAttached(TextBox textBox)
        {
            var contextMenu = textBox.ContextMenu;
            if (contextMenu is not null)
            {
                if (contextMenu.Tag is string s)
                {
                    return s == StandardMenuTag;
                }
            }

            return false;
        }

        private static bool IsStandardContextMenuAttached(RichTextBox richTextBox)
        {
            var contextMenu = richTextBox.ContextMenu;
            if (contextMenu is not null)
            {
                if (contextMenu.Tag is string s)
                {
                    return s == StandardMenuTag;
                }
            }

            return false;
        }

        #endregion

        #region CreateStandardContextMenu Method

        /// <summary>
        /// Each call builds a fresh menu, so every text box gets its own instance. The items use
        /// routed ApplicationCommands, so the text box's built-in command support performs cut,
        /// copy and paste and decides when each is enabled. The headers come from localized
        /// resources.
        /// </summary>
        public static ContextMenu CreateStandardContextMenu()
        {
            var contextMenu = new ContextMenu
            {
                Tag = StandardMenuTag,
                Items =
                {
                    new MenuItem{Header = Resources.Infrastructure_Cut, Command = ApplicationCommands.Cut},
                    new MenuItem{Header = Resources.Infrastructure_Copy, Command = ApplicationCommands.Copy},
                    new MenuItem{Header = Resources.Infrastructure_Paste, Command = ApplicationCommands.Paste}
                }
            };
            return contextMenu;
        }

        #endregion
    }
}
