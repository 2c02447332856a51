/*
 * A height in feet and inches, read either from text with foot and inch marks or from a bare
 * number. Both constructors normalise the parts so that Inches is what remains after whole feet,
 * derive TotalInches from them, and mark the height representable only when TotalInches is
 * positive. The default value is Invalid. The ordering operators compare TotalInches, while
 * equality compares Feet, Inches and IsRepresentable.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
   public readonly struct HeightParsedValue : IEquatable<HeightParsedValue>, IParsedMeasurementValue
   {
      #region Construction

      /// <summary>
      /// Inches may overflow or be negative, and normalisation absorbs this: (5, 14) becomes 74
      /// inches, or 6 ft 2 in, and (5, -2) becomes 58 inches, or 4 ft 10 in.
      /// </summary>
      public HeightParsedValue(long feet, long inches)
      {
         TotalInches = CalculateTotalInches(feet, inches);

         CalculateFeetAndInches(TotalInches, out var calculatedFeet, out var calculatedInches);

         Feet = calculatedFeet;
         Inches = calculatedInches;

         IsRepresentable = TotalInches > 0;
      }

      /// <summary>
      /// At or above the threshold, the number is read as feet in the hundreds followed by inches.
      /// 510 becomes 5 ft 10 in, and 515 becomes 5 ft plus 15 in, which is 6 ft 3 in. Below the
      /// threshold, 70 is simply 5 ft 10 in.
      /// </summary>
      public HeightParsedValue(long totalInches, bool allowShorthand = true)
      {
         if (allowShorthand && totalInches >= ValueSymbols.FeetAndInchesShorthandThreshold)
         {
            CalculateFeetAndInchesShorthand(totalInches, out var feet, out var inches);

            Feet = feet;
            Inches = inches;
         }
         else
         {
            CalculateFeetAndInches(totalInches, out var feet, out var inches);

            Feet = feet;
            Inches = inches;
         }

         // Recomputing from the normalised parts means shorthand 510 stores 70, not 510.
         TotalInches = CalculateTotalInches(Feet, Inches);

         IsRepresentable = TotalInches > 0;
      }

      #endregion


      public long Feet { get; }
      public long Inches { get; }
      public long TotalInches { get; }

      public long? Value => TotalInches;

      public bool IsRepresentable { get; }

      #region Parsing

      /// <summary>
      /// Text with either mark goes through feet and inches parsing, and anything else is read as a
      /// whole number through the shorthand constructor. A number that parses but is not positive
      /// still sets height, so "-5" gives a total of -5 and returns false.
      /// </summary>
      public static bool TryParse(string? value, out HeightParsedValue height)
      {
         if (!string.IsNullOrWhiteSpace(value))
         {
            if (ValueSymbols.ContainsAnySymbol(value, ValueSymbols.FeetSymbol, ValueSymbols.InchesSymbol))
            {
               if (TryParseFeetAndInches(value, out var feet, out var inches))
               {
                  height = new HeightParsedValue(feet, inches);
                  return height.IsRepresentable;
               }
            }
            else
            {
               if (long.TryParse(value, out var totalInches))
               {
                  height = new HeightParsedValue(totalInches);
                  return height.IsRepresentable;
               }
            }
         }

         height = Invalid;
         return false;
      }

      /// <summary>
      /// Characters before the first foot mark are feet text and the rest is inches text. An inch
      /// mark is dropped only when it is the very last character. When there is no foot mark, all
      /// the text is inches, so "10\"" gives 0 ft 10 in.
      /// </summary>
      private static bool TryParseFeetAndInches(string value, out long feet, out long inches)
      {
         value = value.Trim();
         feet = 0;
         inches = 0;

         var hasFeet = value.Contains(ValueSymbols.FeetSymbol);
         var hasInches = value.Contains(ValueSymbols.InchesSymbol);

         var isFeetComplete = !hasFeet;

         var feetValue = "";
         var inchesValue = "";

         for (var i = 0; i < value.Length; i++)
         {
            var c = value[i];

            // Only the first foot mark switches to inches. A later foot mark lands in the inches
            // text and makes its parse fail.
            if (c == ValueSymbols.FeetSymbol && !isFeetComplete)
            {
               isFeetComplete = true;
               continue;
            }

            if (!isFeetComplete)
            {
               feetValue += c;
            }
            else if (i != value.Length - 1 || c != ValueSymbols.InchesSymbol)
            {
               inchesValue += c;
            }
         }

         var feetSuccess = !hasFeet || long.TryParse(feetValue, out feet);
         // Empty inches text passes only when there is no inch mark, so "5'" gives 0 inches while
         // "5'\"" fails. "5'10" still parses 10 inches through TryParse.
         var inchesSuccess = (!hasInches && inchesValue == string.Empty) || long.TryParse(inchesValue, out inches);

         return feetSuccess && inchesSuccess;
      }


      /// <summary>
      /// All parts are zero and IsRepresentable is false, so this prints as 0'0".
      /// </summary>
      public static HeightParsedValue Invalid => default;
      #endregion

      #region Value Math

      public static long CalculateTotalInches(long feet, long inches)
      {
         // InchesPerFoot is a double, so the product is computed as a double and cast back to
         // long.
         return (long)(feet * ValueSymbols.InchesPerFoot) + inches;
      }

      public static void CalculateFeetAndInches(long totalInches, out long feet, out long inches)
      {
         // The long cast truncates toward zero, so -5 gives 0 feet and -5 inches.
         feet = (long)(totalInches / ValueSymbols.InchesPerFoot);
         inches = totalInches - (long)(feet * ValueSymbols.InchesPerFoot);
      }

      public static void CalculateFeetAndInchesShorthand(long totalInches, out long feet, out long inches)
      {
         // For 515, feet is 5 and the remaining 15 becomes 1 extra foot and 3 inches.
         feet = totalInches / ValueSymbols.FeetAndInchesShorthandThreshold;
         CalculateFeetAndInches(totalInches - (feet * ValueSymbols.FeetAndInchesShorthandThreshold), out var extraFeet, out inches);
         feet += extraFeet;
      }

      #endregion

      #region To String

      public override string ToString()
      {
         return $"{Feet}{ValueSymbols.FeetSymbol}{Inches}{ValueSymbols.InchesSymbol}";
      }

      #endregion

      #region Equality/Comparison

      public static bool operator ==(HeightParsedValue obj1, HeightParsedValue obj2) => obj1.Equals(obj2);
      public static bool operator !=(HeightParsedValue obj1, HeightParsedValue obj2) => !(obj1 == obj2);

      public static bool operator >(HeightParsedValue obj1, HeightParsedValue obj2) => obj1.TotalInches > obj2.TotalInches;
      public static bool operator <(HeightParsedValue obj1, HeightParsedValue obj2) => obj1.TotalInches < obj2.TotalInches;

      public static bool operator >=(HeightParsedValue obj1, HeightParsedValue obj2) => obj1.TotalInches >= obj2.TotalInches;
      public static bool operator <=(HeightParsedValue obj1, HeightParsedValue obj2) => obj1.TotalInches <= obj2.TotalInches;


      public bool Equals(HeightParsedValue other)
      {
         return Feet == other.Feet && Inches == other.Inches && IsRepresentable == other.IsRepresentable;
      }

      public override bool Equals(object? obj)
      {
         return obj is HeightParsedValue other && Equals(other);
      }

      public override int GetHashCode()
      {
         return HashCode.Combine(Feet, Inches, IsRepresentable);
      }

      #endregion
   }
}
