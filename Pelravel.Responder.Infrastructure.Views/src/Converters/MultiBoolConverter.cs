/*
 * Combines several bound values with a logical AND or OR and returns TrueValue or FalseValue, so
 * one MultiBinding can drive a property such as Visibility.
 */
using System;
using System.Linq;
using System.Windows.Data;

namespace Pelravel.Responder.Infrastructure.Views.Converters;

/// <summary>
/// In Xaml, use it like this:
/// <code>
///     <UserControl.Resources>
///         <converters:MultiBoolConverter TrueValue="{x:Static Visibility.Visible}" FalseValue="{x:Static Visibility.Collapsed}" x:Key="VisibilityConverter" />
///     </UserControl.Resources>
///     <MultiBinding Converter="{StaticResource VisibilityConverter}" ConverterParameter="{x:Static local:ConverterOperator.And}" Mode="OneWay">
///          <Binding Path="CustomerDataVisible" />
///          <Binding Path="DebugInformationVisible" />
///          <Binding Path="CanSearch" />
///     </MultiBinding>
/// </code>
/// </summary>
public class MultiBoolConverter : IMultiValueConverter
{
    public object TrueValue { get; set; }

    public object FalseValue { get; set; }

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // A parameter that is not a ConverterOperator, null included, selects And.
        var op = GetOperator(parameter);

        // OfType drops every value that is not a bool, such as a null or unset binding result, so
        // it neither passes nor fails the test. With no bools left, And gives true and Or gives
        // false; for example [true, false] gives false with And and true with Or.
        var result = op switch
        {
            ConverterOperator.And => values.OfType<bool>().Aggregate(true, (current, b) => current & b),
            ConverterOperator.Or => values.OfType<bool>().Aggregate(false, (current, b) => current | b),
            _ => throw new ArgumentOutOfRangeException()
        };

        return result ? TrueValue : FalseValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture) =>
        throw new NotSupportedException();

    private static ConverterOperator GetOperator(object parameter) => parameter is ConverterOperator op ? op : ConverterOperator.And;
}
