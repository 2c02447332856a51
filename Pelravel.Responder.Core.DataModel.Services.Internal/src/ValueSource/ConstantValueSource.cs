/*
 * A value source with a fixed value that never raises changes. Its text is the value's ToString,
 * ignoring responderFormat, and null when the value is null.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource
{
   public class ConstantValueSource<TValue> : BaseValueSource, IValueSource<TValue>
   {
      public ConstantValueSource(TValue value, DataType dataType) : base(dataType)
      {
         Value = value;
      }


      public TValue Value { get; }

      public string? ToFormattedString(string? responderFormat)
      {
         return Value?.ToString();
      }
   }
}
