/*
 * A whole-number weight that is representable only when positive. Its default, Invalid, has a null
 * Value, unlike any parsed weight.
 */
using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
   public readonly struct WeightParsedValue : IEquatable<WeightParsedValue>, IParsedMeasurementValue
   {
      #region Construction

      public WeightParsedValue(long value)
      {
         Value = value;
         // Zero and negative numbers are kept but are not representable.
         IsRepresentable = value > 0;
      }

      #endregion


      public long? Value { get; }
      public bool IsRepresentable { get; }


      #region Parsing

      /// <summary>
      /// Fractional text such as "150.5" fails the long parse and gives Invalid. "-5" gives a Value
      /// of -5 and returns false.
      /// </summary>
      public static bool TryParse(string? value, out WeightParsedValue numericValue)
      {
         if (!string.IsNullOrWhiteSpace(value))
         {
            if (long.TryParse(value, out var weightValue))
            {
               numericValue = new WeightParsedValue(weightValue);
               return numericValue.IsRepresentable;
            }
         }

         numericValue = Invalid;
         return false;
      }


      public static WeightParsedValue Invalid => default;
      #endregion

      #region To String

      public override string ToString()
      {
         // A null Value from Invalid is printed as 0.
         return string.Format(Resources.Units_Pounds, Value.GetValueOrDefault());
      }

      #endregion

      #region Equality/Comparison

      public static bool operator ==(WeightParsedValue obj1, WeightParsedValue obj2) => obj1.Equals(obj2);
      public static bool operator !=(WeightParsedValue obj1, WeightParsedValue obj2) => !(obj1 == obj2);

      /// <summary>
      /// These are lifted nullable comparisons, so any comparison with Invalid's null Value is
      /// false.
      /// </summary>
      public static bool operator >(WeightParsedValue obj1, WeightParsedValue obj2) => obj1.Value > obj2.Value;
      public static bool operator <(WeightParsedValue obj1, WeightParsedValue obj2) => obj1.Value < obj2.Value;

      public static bool operator >=(WeightParsedValue obj1, WeightParsedValue obj2) => obj1.Value >= obj2.Value;
      public static bool operator <=(WeightParsedValue obj1, WeightParsedValue obj2) => obj1.Value <= obj2.Value;


      public bool Equals(WeightParsedValue other)
      {
         // Invalid with its null Value does not equal new WeightParsedValue(0), even though
         // neither is representable.
         return Value == other.Value && IsRepresentable == other.IsRepresentable;
      }

      public override bool Equals(object? obj)
      {
         return obj is WeightParsedValue other && Equals(other);
      }

      public override int GetHashCode()
      {
         return HashCode.Combine(Value, IsRepresentable);
      }

      #endregion
   }
}
