/*
 * A value source built from literal text that is parsed only on the first read of Value and then
 * cached. A null or empty literal yields nullValue without calling the parser, while whitespace
 * still reaches the parser. Text is produced by the supplied print formatter.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource
{
   public class LiteralValueSource<TValue> : BaseValueSource, IValueSource<TValue>
   {
      private readonly PrintValueFormatter<TValue> _printFormatter;

      private readonly Lazy<TValue> _lazyParsedValue;

      public LiteralValueSource(
         string? literal,
         LiteralParser<TValue> parser,
         DataType dataType,
         PrintValueFormatter<TValue> printFormatter,
         TValue nullValue = default) : base(dataType)
      {
         _printFormatter = printFormatter;

         _lazyParsedValue = new Lazy<TValue>(() =>
         {
            return !string.IsNullOrEmpty(literal)
               ? parser(literal)
               : nullValue;
         });
      }


      public TValue Value => _lazyParsedValue.Value;

      public string? ToFormattedString(string? responderFormat)
      {
         return _printFormatter(Value, responderFormat);
      }
   }
}
