/*
 * Builds value sources for form fields from three kinds of input: typed constants, literal text
 * parsed according to a data type, and expressions. The constructor fills a table that maps each
 * literal data type to a factory, and each factory wraps the text in a LiteralValueSource with
 * that type's parser and formatter. Expression text is first parsed by the expression factory. A
 * path expression then resolves to a field through the evaluator and may be narrowed by a suffix,
 * while a variable expression is passed to the registered providers in order. Every generic entry
 * point ends in ToTypedSource, which allows a few conversions to the requested type and otherwise
 * throws ArgumentException.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Internal.Util;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;

public class ValueSourceFactory : IValueSourceFactory
{
    /// <summary>
    /// Returns an untyped IValueSource, so a single dictionary can hold factories whose underlying
    /// value types differ.
    /// </summary>
    private delegate IValueSource LiteralValueSourceFactory(string value);

    private readonly IExpressionFactory _expressionFactory;
    private readonly IExpressionEvaluator _expressionEvaluator;
    private readonly IEnumerable<IVariableValueSourceProvider> _variableValueSourceProviders;

    /// <summary>
    /// Filled only in the constructor. Dictionary.Add throws on a repeated key, so each data type
    /// can be registered only once.
    /// </summary>
    private readonly IDictionary<Base.Form.ValueSource.DataType, LiteralValueSourceFactory>
        _staticValueSourceFactories = new Dictionary<Base.Form.ValueSource.DataType, LiteralValueSourceFactory>();

    public ValueSourceFactory(IExpressionFactory expressionFactory, IExpressionEvaluator expressionEvaluator,
        IEnumerable<IVariableValueSourceProvider> variableValueSourceProviders)
    {
        _expressionFactory = expressionFactory;
        _expressionEvaluator = expressionEvaluator;
        _variableValueSourceProviders = variableValueSourceProviders;

        // Strings need no parsing, so the identity lambda serves as the parser.
        RegisterLiteralValueSource(Base.Form.ValueSource.DataType.String, literal => literal, LiteralFormatter.PrintString);
        RegisterLiteralValueSource<double?>(Base.Form.ValueSource.DataType.Number, LiteralParser.ParseNumber, LiteralFormatter.PrintNumber);
        RegisterLiteralValueSource<bool?>(Base.Form.ValueSource.DataType.Boolean, LiteralParser.ParseBoolean, LiteralFormatter.PrintBoolean);
        RegisterLiteralValueSource<DateTimeOffset?>(Base.Form.ValueSource.DataType.Timestamp, LiteralParser.ParseTimestamp, LiteralFormatter.PrintTimestamp);
        RegisterLiteralValueSource<DateOnly?>(Base.Form.ValueSource.DataType.Date, LiteralParser.ParseDate, LiteralFormatter.PrintDate);
        RegisterLiteralValueSource<TimeOnly?>(Base.Form.ValueSource.DataType.Time, LiteralParser.ParseTime, LiteralFormatter.PrintTime);
        RegisterLiteralValueSource<YearMonth?>(Base.Form.ValueSource.DataType.YearMonth, LiteralParser.ParseYearMonth, LiteralFormatter.PrintYearMonth);
    }

    private void RegisterLiteralValueSource<TValue>(Base.Form.ValueSource.DataType dataType, LiteralParser<TValue> parser,
        PrintValueFormatter<TValue> formatter)
    {
        // The lambda captures the parser, data type and formatter. Each call builds a new
        // LiteralValueSource, so callers never share an instance.
        _staticValueSourceFactories.Add(dataType,
            literal => new LiteralValueSource<TValue>(literal, parser, dataType, formatter, default!));
    }

    /// <summary>
    /// The value is wrapped as given, with no parsing or type conversion.
    /// </summary>
    public IValueSource<T> CreateConstantValueSource<T>(Base.Form.ValueSource.DataType dataType, T constantValue)
    {
        return new ConstantValueSource<T>(constantValue, dataType);
    }

    private IValueSource<string> CreateConstantStringValueSource(string constantValue)
    {
        return CreateConstantValueSource(Base.Form.ValueSource.DataType.String, constantValue);
    }

    public IValueSource<T> CreateLiteralValueSource<T>(Base.Form.ValueSource.DataType dataType, string literalValue)
    {
        // Registered data types always go through their literal factory, even when the literal is
        // empty.
        if (_staticValueSourceFactories.TryGetValue(dataType, out var factory))
        {
            var literalValueSource = factory(literalValue);
            // The factory's value type follows the data type, for example double? for Number. A
            // request for T=string on a Number literal therefore goes through the string
            // conversion in ToTypedSource.
            return ToTypedSource<T>(literalValueSource);
        }

        // A data type missing from the table is accepted only when the literal is null or empty,
        // and then yields a constant holding default(T).
        if (string.IsNullOrEmpty(literalValue))
        {
            return new ConstantValueSource<T>(default!, dataType);
        }

        // An unregistered data type with non-empty text has no parser, so it is rejected.
        throw new ArgumentException(
            $"Unable to create value source for type={typeof(T)} for value={literalValue}");

    }

    /// <summary>
    /// Parses the text first and then takes the same dispatch as an already parsed expression.
    /// </summary>
    public IValueSource CreateExpressionValueSource(INode startNode, string expression)
    {
        return CreateExpressionValueSource(startNode, _expressionFactory.ParseExpression(expression));
    }

    public IValueSource<T> CreateExpressionValueSource<T>(INode startField, string expression)
    {
        return CreateExpressionValueSource<T>(startField, _expressionFactory.ParseExpression(expression));
    }

    /// <summary>
    /// Only path and variable expressions are supported. Any other IExpression implementation
    /// throws.
    /// </summary>
    public IValueSource CreateExpressionValueSource(INode startNode, IExpression expression) =>
        expression switch
        {
            IPathExpression pathExpression => CreatePathValueSource(startNode, pathExpression),
            IVariableExpression variableExpression => CreateVariableValueSource(startNode, variableExpression),
            _ => throw new ArgumentException($"Unknown type of IExpression found ({expression.GetType()})")
        };

    public IValueSource<T> CreateExpressionValueSource<T>(INode startNode, IExpression expression)
    {
        var valueSource = CreateExpressionValueSource(startNode, expression);
        return ToTypedSource<T>(valueSource);
    }

    /// <summary>
    /// The source is returned as-is when its type already matches. Otherwise the only conversions
    /// are any source to string, string to double?, and DateTimeOffset? to DateOnly?.
    /// </summary>
    private IValueSource<T> ToTypedSource<T>(IValueSource valueSource)
    {
        if (valueSource is IValueSource<T> typedValueSource)
        {
            return typedValueSource;
        }

        // Any source can become a string, because each value is rendered through
        // ToFormattedString.
        if (typeof(T) == typeof(string))
        {
            // Convert to string
            return (valueSource.ExtractingString(v => v.ToFormattedString()) as IValueSource<T>)!;
        }

        if (typeof(T) == typeof(double?))
        {
            // Only string sources can become numbers. For example, "12.5" gives 12.5 and "abc"
            // gives null rather than an error. double.TryParse without a format provider uses the
            // current culture.
            if (valueSource is IValueSource<string> stringValueSource)
            {
                // Try to parse it as double
                double? ToDouble(string str) => double.TryParse(str, out var number) ? number : default(double?);
                return (stringValueSource.ExtractingNumber(ToDouble) as IValueSource<T>)!;
            }
        }

        if (typeof(T) == typeof(DateOnly?))
        {
            // ts.DateTime is the clock time in the timestamp's own offset, so the date is the one
            // seen in that offset, not in UTC.
            if (valueSource is IValueSource<DateTimeOffset?> timestampValueSource)
            {
                // Convert timestamp to date (ignore time part)
                DateOnly? ToDate(DateTimeOffset? timestamp) =>
                    timestamp is not { } ts ? default(DateOnly?) : DateOnly.FromDateTime(ts.DateTime);
                return (timestampValueSource.ExtractingDate(ToDate) as IValueSource<T>)!;
            }
        }

        // Reached for every other combination, including the double? and DateOnly? cases whose
        // inner type check failed.
        throw new ArgumentException($"Unexpected value source type, required type={typeof(T)} found type={valueSource?.GetType()}");
    }

    private IValueSource CreatePathValueSource(INode startNode, IPathExpression pathExpression)
    {
        // The node found from startNode along the path must be an IInternalField. A null result or
        // any other node type throws here.
        if (_expressionEvaluator.FindNode(startNode, pathExpression.Path) is not IInternalField valueNode)
        {
            throw new ArgumentException(
                $"Value could not be evaluated from node {startNode.Name} and path {pathExpression.Path}");
        }

        var pathSuffix = pathExpression.PathSuffix;

        // With no suffix, the field itself serves as the value source.
        if (pathSuffix == null)
        {
            return valueNode;
        }

        return CreateValueSourceForSuffix(valueNode, pathSuffix);
    }

    private IValueSource CreateValueSourceForSuffix(IInternalField valueNode, PathSuffix suffix)
    {
        // A list suffix reads the number of entries in the list's Contents.
        IValueSource ExtractCountFromList(IInternalListField field) => field.ExtractingNumber(listField => listField.Contents.Count);
        IValueSource ExtractFromCode(IValueSource<Code> codeSource, string component) =>
            codeSource.ExtractingString(code => code?.GetCodeProperty(component));

        // Only the listed address component names are accepted. Each one reads the matching
        // property and stays null when the address is null.
        IValueSource ExtractFromAddress(IValueSource<AddressValue> addressSource, string component) => component switch
        {
            "locationName" => addressSource.ExtractingString(address => address?.LocationName),
            "streetFullText" => addressSource.ExtractingString(address => address?.StreetFullText),
            "city" => addressSource.ExtractingString(address => address?.City),
            "state" => addressSource.ExtractingString(address => address?.State),
            "zip" => addressSource.ExtractingString(address => address?.Zip),
            "latitude" => addressSource.ExtractingNumber(address => address?.Location?.Latitude),
            "longitude" => addressSource.ExtractingNumber(address => address?.Location?.Longitude),
            "locationMark" => addressSource.ExtractingString(address => address?.LocationMark),
            "isVerified" => addressSource.ExtractingBoolean(address => address?.IsVerified),
            "reportingDistrict" => addressSource.ExtractingString(address => address?.ReportingDistrict),
            "jurisdiction" => addressSource.ExtractingString(address => address?.Jurisdiction),
            _ => throw new ArgumentException(
                $"Path suffix {suffix} not supported for address {valueNode.Name}")
        };

        // "max" falls back to Min when Max is null. For example, a range with Min 5 and no Max
        // reports 5 for both "min" and "max".
        IValueSource ExtractFromRange(IValueSource<IRangeValue?> rangeSource, string component) => component switch
        {
            "min" => rangeSource.ExtractingNumber(range => range?.Min),
            "max" => rangeSource.ExtractingNumber(range => range?.Max ?? range?.Min),
            _ => throw new ArgumentException(
                $"Path suffix {suffix} not supported for measurement {valueNode.Name}")
        };

        // Matches on the node's runtime type and the suffix kind together, and the first matching
        // arm wins. The choice, range and address arms also require suffix.Name. A missing name
        // drops through to the default arm and throws.
        IValueSource valueSource =
            (valueNode, suffix.Type) switch
            {
                (ISealableInternalField, Base.Form.Expression.PathSuffix.SuffixType.SealedComponent) => new IsSealedValueSource((ISealableInternalField)valueNode),
                (IInternalListField, Base.Form.Expression.PathSuffix.SuffixType.ListComponent) => ExtractCountFromList((IInternalListField)valueNode),
                (IValueSource<Code>, Base.Form.Expression.PathSuffix.SuffixType.ChoiceComponent) when suffix.Name != null => ExtractFromCode((IValueSource<Code>)valueNode, suffix.Name),
                (IValueSource<IRangeValue?>, Base.Form.Expression.PathSuffix.SuffixType.RangeComponent) when suffix.Name != null => ExtractFromRange((IValueSource<IRangeValue?>)valueNode, suffix.Name),
                (IValueSource<AddressValue>, Base.Form.Expression.PathSuffix.SuffixType.AddressComponent) when suffix.Name != null => ExtractFromAddress((IValueSource<AddressValue>)valueNode, suffix.Name),
                _ => throw new ArgumentException(
                    $"Path suffix {suffix} not supported for node {valueNode.Name}")
            };
        return valueSource;
    }

    private IValueSource CreateVariableValueSource(INode startNode, IVariableExpression variableExpression)
    {
        try
        {
            // Providers are asked in enumeration order. A null result is skipped by OfType, and
            // because Select is lazy, no provider after the first non-null result is called.
            return _variableValueSourceProviders.Select(p =>
                    p.CreateVariableValueSource(startNode, variableExpression, this))
                .OfType<IValueSource>()
                .First();
        }
        catch (InvalidOperationException)
        {
            // First throws InvalidOperationException when no provider returns a source, and this
            // reports it as an unknown variable. An InvalidOperationException raised inside a
            // provider is reported the same way.
            throw new ArgumentException("Unknown variable " + variableExpression.VariableName + " found");
        }
    }
}
