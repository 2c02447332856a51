/*
 * Attached properties that add behaviour to WPF text boxes and their clear buttons from XAML. Each
 * change callback first detaches its handlers and reattaches them only when the new value turns
 * the feature on, so setting a property repeatedly never stacks duplicate subscriptions. The mask
 * feature sends typed text, the space key and pasted text through one helper. That helper builds
 * the text as it would read after the edit, and the edit is rejected when the mask's regular
 * expression does not match it. Other properties select all on triple click, clear a text box from
 * a button, and install a tagged cut/copy/paste menu once.
 */
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties {
    public static class TextBoxExtensions {
        /// <summary>
        /// Marker stored in the menu's Tag, so IsStandardContextMenuAttached can recognise a menu
        /// built by CreateStandardContextMenu.
        /// </summary>
        private const string StandardMenuTag = "Standard context menu";

        /// <summary>
        /// Has no change callback, so setting it only stores the string.
        /// </summary>
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
            "Watermark", typeof(string), typeof(TextBoxExtensions), new FrameworkPropertyMetadata(null)
        );

        /// <summary>
        /// The default empty string counts as no mask, so OnMaskChanged leaves the box without
        /// input handlers.
        /// </summary>
        public static readonly DependencyProperty MaskProperty = DependencyProperty.RegisterAttached(
            "Mask", typeof(string), typeof(TextBoxExtensions), new FrameworkPropertyMetadata("", OnMaskChanged)
        );

        /// <summary>
        /// Meant for a Button: turning it on wires a click handler that clears a TextBox found from
        /// the button.
        /// </summary>
        public static readonly DependencyProperty IsTextBoxClearBtnProperty = DependencyProperty.RegisterAttached(
            "IsTextBoxClearBtn", typeof(bool), typeof(TextBoxExtensions), new FrameworkPropertyMetadata(false, OnIsTextBoxClearBtnChanged)
        );

        /// <summary>
        /// Has no change callback in this class; it only stores a flag.
        /// </summary>
        public static readonly DependencyProperty IsClearButtonEnabledProperty = DependencyProperty.RegisterAttached(
            "IsClearButtonEnabled", typeof(bool), typeof(TextBoxExtensions), new PropertyMetadata(false)
        );

        public static readonly DependencyProperty IsTripleClickSelectableProperty = DependencyProperty.RegisterAttached(
            "IsTripleClickSelectable", typeof(bool), typeof(TextBoxExtensions), new FrameworkPropertyMetadata(false, OnIsTripleClickSelectableChanged)
        );

        /// <summary>
        /// Only a change to true has an effect; setting it back to false leaves an already
        /// installed menu in place.
        /// </summary>
        public static readonly DependencyProperty AttachStandardContextMenuProperty = DependencyProperty.RegisterAttached(
            "AttachStandardContextMenu", typeof(bool), typeof(TextBoxExtensions), new FrameworkPropertyMetadata(false, OnAttachStandardContextMenu)
        );

        public static void SetWatermark(UIElement element, string value) {
            element.SetValue(WatermarkProperty, value);
        }

        public static string GetWatermark(UIElement element) {
            return (string) element.GetValue(WatermarkProperty);
        }

        public static void SetMask(UIElement element, string value) {
            element.SetValue(MaskProperty, value);
        }

        public static string GetMask(UIElement element) {
            return (string) element.GetValue(MaskProperty);
        }

        public static void SetIsTextBoxClearBtn(UIElement element, bool value) {
            element.SetValue(IsTextBoxClearBtnProperty, value);
        }

        public static bool GetIsTextBoxClearBtn(UIElement element) {
            return (bool) element.GetValue(IsTextBoxClearBtnProperty);
        }

        public static void SetIsClearButtonEnabled(DependencyObject element, bool value) {
            element.SetValue(IsClearButtonEnabledProperty, value);
        }

        public static bool GetIsClearButtonEnabled(DependencyObject element) {
            return (bool) element.GetValue(IsClearButtonEnabledProperty);
        }

        public static void SetIsTripleClickSelectable(UIElement element, bool value) {
            element.SetValue(IsTripleClickSelectableProperty, value);
        }

        public static bool GetIsTripleClickSelectable(UIElement element) {
            return (bool) element.GetValue(IsTripleClickSelectableProperty);
        }

        public static void SetAttachStandardContextMenu(UIElement element, bool value) {
            element.SetValue(AttachStandardContextMenuProperty, value);
        }

        public static bool GetAttachStandardContextMenu(UIElement element) {
            return (bool) element.GetValue(AttachStandardContextMenuProperty);
        }

        /// <summary>
        /// Non-TextBox targets are ignored, and the unconditional removal keeps at most one
        /// subscription of the handler.
        /// </summary>
        private static void OnIsTripleClickSelectableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not TextBox textBox) return;
            textBox.PreviewMouseDown -= TextBoxTripleClickOnPreviewMouseDown;
            if ((bool) e.NewValue) {
                textBox.PreviewMouseDown += TextBoxTripleClickOnPreviewMouseDown;
            }
        }

        private static void TextBoxTripleClickOnPreviewMouseDown(object sender, MouseButtonEventArgs e) {
            // ClickCount is 3 on the third rapid press; single and double clicks keep their
            // default handling.
            if (e.ClickCount != 3) return;
            if (sender is TextBox textBox) textBox.SelectAll();
        }

        private static void OnMaskChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not TextBox textBox) return;
            var mask = e.NewValue as string;

            // All three hooks are removed before the blank check, so clearing or blanking the mask
            // fully turns filtering off.
            textBox.PreviewTextInput -= TextBoxOnPreviewTextInput;
            textBox.PreviewKeyDown -= TextBoxOnPreviewKeyDown;
            DataObject.RemovePastingHandler(textBox, Pasting);

            if (string.IsNullOrWhiteSpace(mask)) return;

            textBox.PreviewTextInput += TextBoxOnPreviewTextInput;
            textBox.PreviewKeyDown += TextBoxOnPreviewKeyDown;
            DataObject.AddPastingHandler(textBox, Pasting);
        }

        private static void TextBoxOnPreviewKeyDown(object sender, KeyEventArgs e) {
            if (sender is not TextBox textBox) return;
            // The mask is read and a new Regex built on every event, so a changed Mask takes
            // effect at once.
            var maskExpression = GetMaskExpression(textBox);
            if (maskExpression == null) return;

            // The space key is validated on key down because WPF text boxes do not report a typed
            // space through PreviewTextInput.
            if (e.Key == Key.Space) {
                var proposedText = GetProposedText(textBox, " ");
                if (!maskExpression.IsMatch(proposedText)) {
                    e.Handled = true;
                }
            }
        }

        private static void TextBoxOnPreviewTextInput(object sender, TextCompositionEventArgs e) {
            if (sender is not TextBox textBox) return;
            var maskExpression = GetMaskExpression(textBox);
            if (maskExpression == null) return;

            // Example: with mask ^\d*$, text "12" and the caret at the end, typing "a" proposes
            // "12a", which fails the match, so the character is dropped.
            var proposedText = GetProposedText(textBox, e.Text);
            if (!maskExpression.IsMatch(proposedText)) {
                e.Handled = true;
            }
        }

        private static void Pasting(object sender, DataObjectPastingEventArgs e) {
            if (sender is not TextBox textBox) return;
            var maskExpression = GetMaskExpression(textBox);
            if (maskExpression == null) return;

            // Content that is not a string cannot be checked against the mask, so the else branch
            // cancels it; a string is accepted only when the resulting text matches.
            if (e.DataObject.GetDataPresent(typeof(string))) {
                var pastedText = e.DataObject.GetData(typeof(string)) as string;
                var proposedText = GetProposedText(textBox, pastedText);

                if (!maskExpression.IsMatch(proposedText)) {
                    e.CancelCommand();
                }
            }
            else {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Builds the text the box would hold after the edit by removing the selection, then
        /// inserting newText at the caret. Example: text "abc" with no selection and the caret at
        /// 1, input "X" gives "aXbc".
        /// </summary>
        private static string GetProposedText(TextBox textBox, string newText) {
            var text = textBox.Text;

            if (textBox.SelectionStart != -1) {
                text = text.Remove(textBox.SelectionStart, textBox.SelectionLength);
            }

            text = text.Insert(textBox.CaretIndex, newText);

            return text;
        }

        /// <summary>
        /// Returns null for a blank mask, so callers skip validation. Because of
        /// IgnorePatternWhitespace, unescaped spaces outside character classes are ignored, so a
        /// literal space must be escaped or placed in a class.
        /// </summary>
        public static Regex GetMaskExpression(TextBox textBox) {
            var mask = GetMask(textBox);
            return !string.IsNullOrWhiteSpace(mask) ? new Regex(mask, RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace) : null;
        }

        /// <summary>
        /// Only Button targets are affected, and the handler is removed first so it is attached at
        /// most once.
        /// </summary>
        private static void OnIsTextBoxClearBtnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not Button button) return;
            button.Click -= TextBoxClearBtnOnClick;
            if ((bool) e.NewValue) {
                button.Click += TextBoxClearBtnOnClick;
            }
        }

        private static void TextBoxClearBtnOnClick(object sender, RoutedEventArgs e) {
            var parent = sender as DependencyObject;
            // FindVisualParent locates the TextBox to clear; a null result leaves nothing to
            // clear.
            var textBox = parent.FindVisualParent<TextBox>();
            textBox?.Clear();
        }

        private static void OnAttachStandardContextMenu(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (d is not TextBox textBox) return;
            if (!(bool) e.NewValue) return;

            // Skips creation when the current menu carries the marker tag, so repeated true values
            // keep the existing standard menu; a custom menu without the tag is replaced.
            if (IsStandardContextMenuAttached(textBox)) return;
            textBox.ContextMenu = CreateStandardContextMenu();
        }

        private static bool IsStandardContextMenuAttached(TextBox textBox) {
            return textBox.ContextMenu?.Tag is string tag && tag == StandardMenuTag;
        }

        /// <summary>
        /// Each call builds a new menu whose items use the routed application commands, which by
        /// default target the element with keyboard focus.
        /// </summary>
        public static ContextMenu CreateStandardContextMenu() {
            return new ContextMenu {
                Tag = StandardMenuTag,
                Items = {
                    new MenuItem {Header = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cut, Command = ApplicationCommands.Cut},
                    new MenuItem {Header = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Copy, Command = ApplicationCommands.Copy},
                    new MenuItem {Header = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources.Infrastructure_Paste, Command = ApplicationCommands.Paste},
                }
            };
        }
    }
}
