/*
 * A weight value or weight range in pounds, read from text through the same split-and-parse path
 * as heights, with its own range text.
 */
using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
   public class WeightMeasurementValue : BaseRangeValue<WeightParsedValue>
   {
      public WeightMeasurementValue(WeightParsedValue min, WeightParsedValue max, bool isRangeVariant) : base(min, max, isRangeVariant)
      {
      }

      public WeightMeasurementValue(WeightParsedValue min, WeightParsedValue max, bool isRangeVariant, bool isRange) : base(min, max, isRangeVariant, isRange)
      {
      }


      #region Parsing

      /// <summary>
      /// For example, "150-180" gives a 150 to 180 range, which is representable only when
      /// isRangeVariant is true. A part that fails to parse falls back to Invalid, which is not
      /// representable.
      /// </summary>
      public static bool TryParse(string? value, bool isRangeVariant, out WeightMeasurementValue weightValue)
      {
         var separated = SeparatedValue.Separate(value);

         WeightParsedValue.TryParse(separated.Min, out var min);

         if (separated.ContainsSeparator)
         {
            WeightParsedValue.TryParse(separated.Max, out var max);
            weightValue = new WeightMeasurementValue(min, max, isRangeVariant, true);
         }
         else
         {
            weightValue = new WeightMeasurementValue(min, min, isRangeVariant, false);
         }

         return weightValue.IsRepresentable;
      }

      #endregion


      /// <summary>
      /// A range passes the raw Min and Max numbers to the resource pattern, while a single value
      /// uses the parsed value's own pounds text.
      /// </summary>
      protected override string CalculateDisplayValue()
      {
         return IsRange == false
            ? $"{MinValue}"
            : string.Format(Resources.Units_PoundsRange, Min, Max);
      }
   }
}
