/*
 * Simulates keyboard input on a UI element by focusing it and raising the routed preview and main
 * events directly on it, so text or key presses can be injected without a real keyboard. It also
 * offers small checks for digit keys and for the Alt modifier.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Pelravel.Responder.Infrastructure.Views.Helpers
{
    public static class KeyboardHelper
    {
        public static void RaiseTextEventOnInput(IInputElement input, string txt)
        {
            // Only Visual elements are handled; any other input element is silently ignored.
            if (input is Visual)
            {
                // One composition is shared by both events, which are raised preview first, the
                // same order real input uses.
                var textComposition = new TextComposition(InputManager.Current, input, txt);
                var previewEvent = new TextCompositionEventArgs(InputManager.Current.PrimaryKeyboardDevice, textComposition)
                {
                    RoutedEvent = TextCompositionManager.PreviewTextInputEvent
                };
                var textEvent = new TextCompositionEventArgs(InputManager.Current.PrimaryKeyboardDevice, textComposition)
                {
                    RoutedEvent = TextCompositionManager.TextInputEvent
                };

                // Focus is set before raising so handlers that check focus see the target focused;
                // the events go straight to this element, not through the input manager.
                input.Focus();
                input.RaiseEvent(previewEvent);
                input.RaiseEvent(textEvent);
            }
        }

        public static void RaiseKeyEventOnInput(IInputElement input, Key key)
        {
            if (input is Visual visual)
            {
                // The timestamp is 0 and the presentation source comes from the element, which is
                // null when it is not in a shown window.
                var previewKeyEvent = new KeyEventArgs(Keyboard.PrimaryDevice,
                                                       PresentationSource.FromVisual(visual),
                                                       0,
                                                       key)
                {
                    RoutedEvent = Keyboard.PreviewKeyDownEvent
                };
                var keyEvent = new KeyEventArgs(Keyboard.PrimaryDevice,
                                                PresentationSource.FromVisual(visual),
                                                0,
                                                key)
                {
                    RoutedEvent = Keyboard.KeyDownEvent
                };

                input.Focus();
                input.RaiseEvent(previewKeyEvent);
                input.RaiseEvent(keyEvent);
            }
        }

        public static bool IsNumeric(this Key key)
        {
            // Covers the top-row digit keys and the keypad digits only.
            return key >= Key.D0 && key <= Key.D9 || key >= Key.NumPad0 && key <= Key.NumPad9;
        }

        public static bool IsSystemMenuModifierToggled()
        {
            // True only when Alt is held without Control; Shift is ignored, so Alt+Shift counts
            // but Ctrl+Alt does not.
            return (Keyboard.Modifiers & (ModifierKeys.Alt | ModifierKeys.Control)) == ModifierKeys.Alt;
        }
    }
}
