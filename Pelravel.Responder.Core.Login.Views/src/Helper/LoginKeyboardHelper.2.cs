/*
 * Extension that re-raises digit, Backspace and Delete presses on a chosen input element when they
 * start outside the view's credential boxes and on-screen numeric keyboard.
 */
using System.Windows;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Infrastructure.Views.Helpers;

namespace Pelravel.Responder.Core.Login.Views.Helper
{
   public static class LoginKeyboardHelper
   {
      public static void ForwardLoginKeyboardEntry(
         this UIElement loginView,
         DependencyObject source,
         Key key,
         IInputElement input)
      {
         if (KeyboardHelper.IsNumeric(key) || key == Key.Back || key == Key.Delete)
         {
            // Keys whose source sits inside a ResponderCredentialBox or NumericKeyboard under
            // loginView already reach that control, so only keys from elsewhere are forwarded; all
            // other keys are ignored.
            if (!UIHelper.HasVisualParentOfType(
                   source,
                   loginView,
                   new[]
                   {
                      typeof(ResponderCredentialBox),
                      typeof(NumericKeyboard)
                   }))
            {
               KeyboardHelper.RaiseKeyEventOnInput(input, key);
            }
         }
      }
   
   }
   
}
