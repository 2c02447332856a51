/*
 * Holds a settable value of a given data type and formats it for display with a supplied
 * formatter. SetValue replaces the value and fires a change through the update context. It does
 * this even when the new value equals the old one.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.ValueSource;

public class FormVariableValueSource<TValue> : BaseValueSource, ISimpleValueSource<TValue>
{
    private readonly PrintValueFormatter<TValue> _formatter;

    private TValue _lastValue;

    public FormVariableValueSource(DataType dataType, PrintValueFormatter<TValue> formatter, TValue value = default)
        : base(dataType)
    {
        _formatter = formatter;
        _lastValue = value;
    }

    public virtual TValue Value => _lastValue;

    /// <summary>
    /// There is no equality check, so setting the same value again still notifies listeners.
    /// </summary>
    public void SetValue(TValue value, IFormUpdateContext context)
    {
        _lastValue = value;
        FireChange(context);
    }

    /// <summary>
    /// The formatter gets the current Value as-is, so a null value of a nullable type reaches it
    /// unchanged.
    /// </summary>
    public string ToFormattedString(string responderFormat)
    {
        return _formatter(Value, responderFormat);
    }
}
