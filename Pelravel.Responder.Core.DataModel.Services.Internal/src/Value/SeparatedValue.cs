/*
 * Splits text into min and max parts at the first separator that follows some content, and can
 * join the parts back into one string. A separator at the start stays in min, so a negative number
 * such as "-5" is not taken as a range.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
   public readonly struct SeparatedValue : IEquatable<SeparatedValue>
   {
      #region Construction

      /// <summary>
      /// A separator is inferred only when both parts are non-blank and differ, so ("5", "5") is
      /// not a range.
      /// </summary>
      public SeparatedValue(string? min, string? max)
         : this(min, max, !string.IsNullOrWhiteSpace(min)
                          && !string.IsNullOrWhiteSpace(max)
                          && !Equals(min, max))
      {
      }

      public SeparatedValue(string? min, string? max, bool containsSeparator)
      {
         Min = min;
         Max = max;

         ContainsSeparator = containsSeparator;
      }

      #endregion


      public string? Min { get; }
      public string? Max { get; }

      public bool ContainsSeparator { get; }


      /// <summary>
      /// Traces: "-5-10" gives "-5" and "10" as a range, "1-2-3" gives "1" and "2-3", and "5-"
      /// gives Min "5" with a null Max but ContainsSeparator true.
      /// </summary>
      public static SeparatedValue Separate(string? value)
      {
         value = value?.Trim();

         string? min = null;
         string? max = null;

         var separated = false;

         if (!string.IsNullOrWhiteSpace(value))
         {
            for (var i = 0; i < value.Length; i++)
            {
               var c = value[i];

               if (Equals(c, ValueSymbols.Separator) && !separated)
               {
                  // Min is still empty here only at the very start, because the input was trimmed
                  // first.
                  if (string.IsNullOrWhiteSpace(min))
                  {
                     min = c.ToString();
                  }
                  else
                  {
                     separated = true;
                  }

                  continue;
               }

               if (separated == false)
               {
                  min += c;
               }
               else
               {
                  max += c;
               }
            }
         }

         return new SeparatedValue(min, max, separated);
      }


      public string? ToCombinedValue()
      {
         // This is null only when both parts are null. Without a separator it returns Min alone,
         // or "" when Min is null.
         return Min != null || Max != null
            ? ContainsSeparator == false
                  ? Min ?? ""
                  : $"{Min}{ValueSymbols.Separator}{Max}"
            : null;
      }


      public override string? ToString()
      {
         // Even though the return type is string?, the result is never null.
         return ToCombinedValue() ?? string.Empty;
      }


      public bool Equals(SeparatedValue other)
      {
         return Min == other.Min && Max == other.Max && ContainsSeparator == other.ContainsSeparator;
      }

      public override bool Equals(object? obj)
      {
         return obj is SeparatedValue other && Equals(other);
      }

      public override int GetHashCode()
      {
         return HashCode.Combine(Min, Max, ContainsSeparator);
      }
   }
}
