/*
 * Binding converter that turns a LoginViewModelError into display text through its
 * ToFormattedErrorMessage method; the conversion is one-way, and ConvertBack always throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;

namespace Pelravel.Responder.Core.Login.Views.Converters;

public class LoginErrorFormatter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null error binds as an empty string, so no message text is shown.
        if (value == null)
        {
            return string.Empty;
        }

        if (value is LoginViewModelError error)
        {
            return FormatLoginError(error);
        }

        // Any other value type throws InvalidOperationException, and the message names the type
        // that was found.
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
