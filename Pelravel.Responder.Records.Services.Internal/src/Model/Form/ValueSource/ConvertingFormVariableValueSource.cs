/*
 * Exposes a value derived from another value source through a converter function, with its own
 * data type and formatter. The constructor subscribes to the source's InternalValueChanged and
 * forwards it as this source's own change. Value is recomputed on every read, so no converted copy
 * is cached. Dispose removes the subscription.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.ValueSource;

public class ConvertingFormVariableValueSource<TOrigin, TValue> : BaseValueSource, ISimpleValueSource<TValue>
{
    private readonly IValueSource<TOrigin> _source;
    private readonly Func<TOrigin, TValue> _converter;
    private readonly PrintValueFormatter<TValue> _formatter;

    public ConvertingFormVariableValueSource(IValueSource<TOrigin> source, DataType dataType,
        Func<TOrigin, TValue> converter,
        PrintValueFormatter<TValue> formatter) : base(dataType)
    {
        _source = source;
        // Without this subscription, anything depending on the converted value would not learn
        // that the source changed.
        _source.InternalValueChanged += FireChange;
        _converter = converter;
        _formatter = formatter;
    }

    /// <summary>
    /// The converter runs on each read and receives the source's raw value, so it must handle null
    /// or default values itself.
    /// </summary>
    public TValue Value => _converter(_source.Value);

    /// <summary>
    /// Until this is called, the source's event keeps a reference to this instance.
    /// </summary>
    public new void Dispose()
    {
        _source.InternalValueChanged -= FireChange;
    }

    public string ToFormattedString(string responderFormat)
    {
        return _formatter(Value, responderFormat);
    }
}
