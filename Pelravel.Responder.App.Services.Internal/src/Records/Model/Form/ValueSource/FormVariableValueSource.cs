/*
 * Holds a settable form variable value, raises a change event only when the value actually
 * differs, and formats the value for print through the supplied formatter.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource
{
  public class FormVariableValueSource<TValue> : BaseValueSource, IValueSource<TValue>
  {
    private readonly PrintValueFormatter<TValue> _formatter;
    private TValue _lastValue;

    public FormVariableValueSource( DataType dataType, PrintValueFormatter<TValue> formatter, TValue value = default )
      : base( dataType )
    {
      _formatter = formatter;
      _lastValue = value;
    }

    /// <summary>
    /// Subclasses may override Value, but SetValue still compares against and stores the private
    /// field, not the override.
    /// </summary>
    public virtual TValue Value => _lastValue;

    public void SetValue( TValue value, IFormUpdateContext context )
    {
      // object.Equals handles nulls, so setting null over null raises nothing. Setting 5 over 5
      // also raises nothing, while setting 5 over 6 stores it and raises once.
      if( !object.Equals( _lastValue, value ) )
      {
        _lastValue = value;
        FireChange( context );
      }
    }

    public string ToFormattedString( string responderFormat ) => _formatter.Invoke( Value, responderFormat );

    event InternalUpdateEvent<IFormUpdateContext> IValueSource.InternalValueChanged
    {
      add => base.InternalValueChanged += value;
      remove => base.InternalValueChanged -= value;
    }

    DataType IValueSource.DataType => base.DataType;
  }
}
