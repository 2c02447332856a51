/*
 * Builds derived value sources that wrap an existing source and compute a typed value from it,
 * tagging the result with a data type and a print formatter. One base overload hands the extractor
 * the whole source, and the other hands it only the source's Value. The typed helpers fix the
 * matching DataType and LiteralFormatter pair for string, number, boolean and date, so these two
 * always agree.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;

public static class ValueSourceExtensions
{
    /// <summary>
    /// The extractor receives the source object itself, so it can read any member of it, not just
    /// Value.
    /// </summary>
    public static IValueSource<TTransformedValue> ExtractingValue<TTransformedValue, TInitialSource>(
        this TInitialSource valueSource, DataType dataType, PrintValueFormatter<TTransformedValue> formatter,
        Func<TInitialSource, TTransformedValue> valueExtractor) where TInitialSource : IValueSource
    {
        return new TransformingWrappingValueSource<TTransformedValue, TInitialSource>(valueSource, dataType, formatter,
            valueExtractor);
    }

    public static IValueSource<TTransformedValue> ExtractingValue<TTransformedValue, TInitialValue>(
        this IValueSource<TInitialValue> valueSource, DataType dataType,
        PrintValueFormatter<TTransformedValue> formatter, Func<TInitialValue, TTransformedValue> valueExtractor)
    {
        // The original source is wrapped, and the extractor is adapted to read v.Value each time
        // the wrapper invokes it.
        return new TransformingWrappingValueSource<TTransformedValue, IValueSource<TInitialValue>>(
            valueSource,
            dataType,
            formatter,
            v => valueExtractor(v.Value));
    }

    /// <summary>
    /// These source-based helpers suit extractors that need more than the plain value.
    /// </summary>
    public static IValueSource<string> ExtractingString<TInitialSource>(
        this TInitialSource valueSource, Func<TInitialSource, string> valueExtractor)
        where TInitialSource : IValueSource
    {
        return valueSource.ExtractingValue(DataType.String, LiteralFormatter.PrintString, valueExtractor);
    }
        
    public static IValueSource<double?> ExtractingNumber<TInitialSource>(
        this TInitialSource valueSource, Func<TInitialSource, double?> valueExtractor)
        where TInitialSource : IValueSource
    {
        // Explicit type arguments pin the source-based overload with a double? result.
        return valueSource.ExtractingValue<double?, TInitialSource>(DataType.Number,  LiteralFormatter.PrintNumber, valueExtractor);
    }


    /// <summary>
    /// Here the extractor receives only the current Value, not the source.
    /// </summary>
    public static IValueSource<string> ExtractingString<TChildValue>(
        this IValueSource<TChildValue> valueSource, Func<TChildValue, string> valueExtractor)
    {
        return valueSource.ExtractingValue(DataType.String, LiteralFormatter.PrintString, valueExtractor);
    }

    public static IValueSource<double?> ExtractingNumber<TChildValue>(
        this IValueSource<TChildValue> valueSource, Func<TChildValue, double?> valueExtractor)
    {
        // Numbers are carried as double?, so null can stand for no value.
        return valueSource.ExtractingValue(DataType.Number, LiteralFormatter.PrintNumber, valueExtractor);
    }

    public static IValueSource<bool?> ExtractingBoolean<TChildValue>(
        this IValueSource<TChildValue> valueSource, Func<TChildValue, bool?> valueExtractor)
    {
        return valueSource.ExtractingValue(DataType.Boolean, LiteralFormatter.PrintBoolean, valueExtractor);
    }

    /// <summary>
    /// Dates are date-only values, printed with the date formatter.
    /// </summary>
    public static IValueSource<DateOnly?> ExtractingDate<TChildValue>(
        this IValueSource<TChildValue> valueSource, Func<TChildValue, DateOnly?> valueExtractor)
    {
        return valueSource.ExtractingValue(DataType.Date, LiteralFormatter.PrintDate, valueExtractor);
    }
}
