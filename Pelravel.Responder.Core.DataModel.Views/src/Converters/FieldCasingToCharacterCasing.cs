using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

/// <summary>
/// Converts a <see cref="TextFieldTypeCase" /> that specifies the casing of a field to a
/// <see cref="CharacterCasing" /> property value to apply that casing effect to a <see cref="TextBox" />.
/// </summary>
/// <remarks>
/// This converter is used to apply <see cref="CharacterCasing" /> to <see cref="TextBox"/> control's
/// <see cref="TextBox.CharacterCasing"/> property.
/// </remarks>
public class FieldCasingToCharacterCasing : IValueConverter
{
    /// <inheritdoc />
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is TextFieldTypeCase textCase
            ? textCase switch
            {
                TextFieldTypeCase.Mixed => CharacterCasing.Normal,
                TextFieldTypeCase.Lower => CharacterCasing.Lower,
                TextFieldTypeCase.Upper => CharacterCasing.Upper,
                _ => throw new ArgumentOutOfRangeException(),
            }
            : null;
    }

    /// <inheritdoc />
    public object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
