/*
 * Redirects digit, backspace and delete key presses made anywhere in a sign-in view to a chosen
 * input element.
 */
using System.Windows;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Core.Login.Views.Helper;

public static class LoginKeyboardHelper
{
    public static void ForwardLoginKeyboardEntry(this UIElement loginView, DependencyObject source, Key key, IInputElement input)
    {
        if (key.IsNumeric() || key == Key.Back || key == Key.Delete)
        {
            // Keys whose source lies within a ResponderCredentialBox or NumericKeyboard under
            // loginView are left alone, so only presses from elsewhere are raised again on input.
            if (!source.HasVisualParentOfType(loginView, typeof(ResponderCredentialBox), typeof(NumericKeyboard)))
            {
                KeyboardHelper.RaiseKeyEventOnInput(input, key);
            }
        }
    }
}
