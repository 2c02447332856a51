/*
 * Filters a bound list of field view models down to those flagged visible in read-only mode. Any
 * other input gives null, and converting back is not supported.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

internal class ReadOnlyFieldCollectionVisibilityConverter : IValueConverter
{
    public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        if (value is not System.Collections.Generic.IList<IBaseFieldViewModel> fields)
            return null;
        
        // Where is deferred, so each field's flag is read when the result is enumerated, not when
        // Convert runs.
        return fields.Where(IsFieldVisible);
    }

    private static bool IsFieldVisible(IBaseFieldViewModel field)
    {
        return field.IsVisibleForReadOnly;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
