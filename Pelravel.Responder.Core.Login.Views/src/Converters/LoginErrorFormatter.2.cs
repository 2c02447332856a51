/*
 * Turns a bound login error into display text for a one-way binding. Null becomes an empty string,
 * a LoginViewModelError is rendered by its own ToFormattedErrorMessage, and any other type throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;

namespace Pelravel.Responder.Core.Login.Views.Converters
{
   public class LoginErrorFormatter : IValueConverter
   {
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
      {
         if (value == null)
         {
            return string.Empty;
         }
         
         if (value is LoginViewModelError loginError)
         {
            return FormatLoginError(loginError);
         }
         
         // Any non-null value of another type ends here, so a binding to the wrong property raises
         // an exception instead of showing blank text.
         throw new InvalidOperationException("Expected value of type LoginError but found=" + value.GetType());
      }

      private string FormatLoginError(LoginViewModelError error)
      {
         return error.ToFormattedErrorMessage();
      }

      
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      {
         throw new NotSupportedException();
      }
   }
}
