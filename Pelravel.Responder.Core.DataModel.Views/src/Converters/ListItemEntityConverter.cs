/*
 * Picks the result for a list field item by asking the item for its master entity and passing that
 * to the inherited single-argument Convert. Anything that is not an IListFieldItem yields Default.
 */
using System;
using System.Globalization;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Views.Converters;

public class ListItemEntityConverter : MasterEntityConverter
{
    public override object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is IListFieldItem field ? Convert(field.GetMasterEntity()) : Default;
    }

    public override object? ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
