/*
 * Turns text into a height value or height range by splitting it at the separator and parsing each
 * side, then reports whether the result is representable.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
   public class HeightMeasurementValue : BaseRangeValue<HeightParsedValue>
   {
      #region Construction

      public HeightMeasurementValue(HeightParsedValue minHeight, HeightParsedValue maxHeight, bool isRangeVariant)
          : base(minHeight, maxHeight, isRangeVariant)
      {
      }

      public HeightMeasurementValue(HeightParsedValue minHeight, HeightParsedValue maxHeight, bool isRangeVariant, bool isRange)
          : base(minHeight, maxHeight, isRangeVariant, isRange)
      {
      }

      #endregion


      #region Parsing

      /// <summary>
      /// The parse results are ignored on purpose, since a failed part yields an unrepresentable
      /// height and IsRepresentable reports that. For example, "5'10\"-6'" gives 70 and 72 inches
      /// as a range, which is valid only when isRangeVariant is true.
      /// </summary>
      public static bool TryParseValid(string? value, bool isRangeVariant, out HeightMeasurementValue heightValue)
      {
         var separated = SeparatedValue.Separate(value);

         HeightParsedValue.TryParse(separated.Min, out var minHeight);

         if (separated.ContainsSeparator)
         {
            HeightParsedValue.TryParse(separated.Max, out var maxHeight);
            heightValue = new HeightMeasurementValue(minHeight, maxHeight, isRangeVariant, true);
         }
         else
         {
            // With no separator, both ends are the same parsed height and the value is treated as
            // single.
            heightValue = new HeightMeasurementValue(minHeight, minHeight, isRangeVariant, false);
         }

         return heightValue.IsRepresentable;
      }

      #endregion
   }
}
