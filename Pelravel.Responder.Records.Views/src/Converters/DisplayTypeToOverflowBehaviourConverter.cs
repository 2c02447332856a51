/*
 * Maps a form action display type to how the action behaves in an overflow layout. Primary is
 * Visible, Secondary is Collapsed and Overflow is HitTestInvisible. The converter is one-way, with
 * one shared instance exposed through Default.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Pelravel.Responder.Infrastructure.Views.Controls;
using Pelravel.Responder.Records.Services.Model.FormAction;

namespace Pelravel.Responder.Records.Views.Converters;

public class DisplayTypeToOverflowBehaviourConverter : IValueConverter
{
    private static DisplayTypeToOverflowBehaviourConverter? s_default;

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // An undefined enum value throws, while a null or differently typed value is not an error.
        if (value is FormActionDisplayType displayType)
        {
            return displayType switch
                   {
                       FormActionDisplayType.Primary => OverflowBehaviour.Visible,
                       FormActionDisplayType.Secondary => OverflowBehaviour.Collapsed,
                       FormActionDisplayType.Overflow => OverflowBehaviour.HitTestInvisible,
                       _ => throw new ArgumentOutOfRangeException()
                   };
        }

        // The fallback for non-display-type input is HitTestInvisible, the same as Overflow. This
        // differs from the style converters, which treat such input as Secondary.
        return OverflowBehaviour.HitTestInvisible;
    }

    public object ConvertBack(object value,
                              Type targetType,
                              object parameter,
                              CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Created on first access and then reused for every x:Static reference.
    /// </summary>
    public static DisplayTypeToOverflowBehaviourConverter Default
        => s_default ??= new DisplayTypeToOverflowBehaviourConverter();
}
