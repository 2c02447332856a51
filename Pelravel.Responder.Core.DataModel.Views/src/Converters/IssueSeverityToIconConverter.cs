/*
 * Maps a validation severity to one of the icon objects assigned from XAML, for one-way bindings.
 * A value that is not a ValidationSeverity, including null, yields Default, and so does any
 * severity without its own case.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

public class IssueSeverityToIconConverter : IValueConverter
{
    public object? ErrorIcon { get; set; }

    public object? IncompleteIcon { get; set; }

    public object? InformationIcon { get; set; }

    public object? Default { get; set; }

    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is ValidationSeverity severity
            ? severity switch
            {
                ValidationSeverity.Error => ErrorIcon,
                ValidationSeverity.Incomplete => IncompleteIcon,
                ValidationSeverity.Information => InformationIcon,
                _ => Default
            }
            : Default;
    }

    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        // Only one-way use is supported, so a two-way binding through this converter throws.
        throw new NotImplementedException();
    }
}
