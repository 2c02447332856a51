/*
 * Wraps a value source in a new source that derives a transformed value, pairing it with a data
 * type and a print formatter. Two base ExtractingValue overloads differ in what the extractor
 * receives: the source object itself, or the source's current Value. The String, Number, Boolean
 * and Date helpers pick the matching DataType and LiteralFormatter and call one of these bases.
 * The TSource helpers let an extractor read anything from the source, while the Value helpers see
 * only its value.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;

public static class ValueSourceExtensions
{
    #region TSource -> Value

    public static IValueSource<TTransformedValue> ExtractingValue<TTransformedValue, TInitialSource>(
        this TInitialSource valueSource,
        DataType dataType,
        PrintValueFormatter<TTransformedValue> formatter,
        Func<TInitialSource, TTransformedValue> valueExtractor)
        where TInitialSource : IValueSource
    {
        // The extractor is handed the whole source, so it can read members beyond Value.
        return new TransformingWrappingValueSource<TTransformedValue, TInitialSource>(
            valueSource,
            dataType,
            formatter,
            valueExtractor);
    }

    public static IValueSource<TTransformedValue> ExtractingValue<TTransformedValue, TInitialValue>(
        this IValueSource<TInitialValue> valueSource,
        DataType dataType,
        PrintValueFormatter<TTransformedValue> formatter,
        Func<TInitialValue, TTransformedValue> valueExtractor)
    {
        // Adapts the value-only extractor into a source-based one by reading v.Value each time the
        // wrapper calls it, reusing the same wrapper type.
        return new TransformingWrappingValueSource<TTransformedValue, IValueSource<TInitialValue>>(
            valueSource,
            dataType,
            formatter,
            v => valueExtractor(v.Value));
    }

    public static IValueSource<string?> ExtractingString<TInitialSource>(
        this TInitialSource valueSource,
        Func<TInitialSource, string?> valueExtractor) where TInitialSource : IValueSource
    {
        // String output is always paired with DataType.String and the string formatter, so type
        // and formatting stay consistent.
        return valueSource.ExtractingValue(DataType.String, LiteralFormatter.PrintString, valueExtractor);
    }

    public static IValueSource<double?> ExtractingNumber<TInitialSource>(
        this TInitialSource valueSource,
        Func<TInitialSource, double?> valueExtractor) where TInitialSource : IValueSource
    {
        return valueSource.ExtractingValue(DataType.Number, LiteralFormatter.PrintNumber, valueExtractor);
    }

    #endregion TSource -> Value

    #region Value -> Value

    public static IValueSource<string?> ExtractingString<TChildValue>(
        this IValueSource<TChildValue> valueSource,
        Func<TChildValue, string?> valueExtractor)
    {
        // Example: on an IValueSource of DateOnly?, passing d => d?.ToString() yields a string
        // source whose extractor sees the date value rather than the source.
        return valueSource.ExtractingValue(DataType.String, LiteralFormatter.PrintString, valueExtractor);
    }

    public static IValueSource<double?> ExtractingNumber<TChildValue>(
        this IValueSource<TChildValue> valueSource,
        Func<TChildValue, double?> valueExtractor)
    {
        return valueSource.ExtractingValue(DataType.Number, LiteralFormatter.PrintNumber, valueExtractor);
    }

    public static IValueSource<bool?> ExtractingBoolean<TChildValue>(
        this IValueSource<TChildValue> valueSource,
        Func<TChildValue, bool?> valueExtractor)
    {
        return valueSource.ExtractingValue(DataType.Boolean, LiteralFormatter.PrintBoolean, valueExtractor);
    }

    public static IValueSource<DateOnly?> ExtractingDate<TChildValue>(this IValueSource<TChildValue> valueSource,
        Func<TChildValue, DateOnly?> valueExtractor)
    {
        return valueSource.ExtractingValue(DataType.Date, LiteralFormatter.PrintDate, valueExtractor);
    }

    #endregion Value -> Value
}
