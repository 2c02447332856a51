/*
 * Exposes another value source's value through a conversion function and formats the converted
 * value for print. It re-raises the source's change event as its own change. Value is converted on
 * every read, with no caching, so the converter runs each time. Dispose unsubscribes from the
 * source.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource
{
  public class ConvertingFormVariableValueSource<TOrigin, TValue> : BaseValueSource, IValueSource<TValue>
  {
    private readonly IValueSource<TOrigin> _source;
    private readonly Func<TOrigin, TValue> _converter;
    private readonly PrintValueFormatter<TValue> _formatter;

    public ConvertingFormVariableValueSource( IValueSource<TOrigin> source, DataType dataType,
      Func<TOrigin, TValue> converter, PrintValueFormatter<TValue> formatter )
      : base( dataType )
    {
      _source = source;
      // Changes in the source are forwarded as this source's changes, so listeners re-read the
      // converted Value.
      _source.InternalValueChanged += FireChange;
      _converter = converter;
      _formatter = formatter;
    }

    public TValue Value => _converter.Invoke( _source.Value );

    public void Dispose()
    {
      _source.InternalValueChanged -= FireChange;
    }

    public string ToFormattedString( string responderFormat ) => _formatter.Invoke( Value, responderFormat );

    /// <summary>
    /// The explicit interface members forward to the base class event and DataType.
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext> IValueSource.InternalValueChanged
    {
      add => base.InternalValueChanged += value;
      remove => base.InternalValueChanged -= value;
    }

    DataType IValueSource.DataType => base.DataType;
  }
}
