/*
 * Holds a parsed measurement as a single value or as a min–max range, works out whether it can be
 * shown, and renders it as text. One constructor infers IsRange from the two values; the other
 * takes IsRange as given, which is what the parsers use. IsRepresentable is computed once, at the
 * end of construction, from IsRange and IsRangeVariant. Equality and hashing use both endpoints
 * and IsRangeVariant, but not IsRange.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
   public abstract class BaseRangeValue<T> : IRangeValue, IEquatable<BaseRangeValue<T>> where T : IParsedMeasurementValue
   {
      /// <summary>
      /// IsRange comes from CalculateIsRange, so two equal endpoints give a single value.
      /// </summary>
      protected BaseRangeValue(T minValue, T maxValue, bool isRangeVariant)
          : this(minValue, maxValue, isRangeVariant, CalculateIsRange(minValue, maxValue))
      {
      }

      protected BaseRangeValue(T minValue, T maxValue, bool isRangeVariant, bool isRange)
      {
         MinValue = minValue;
         MaxValue = maxValue;

         Min = MinValue.Value;
         Max = MaxValue.Value;
         IsRangeVariant = isRangeVariant;
         IsRange = isRange;

         // This must run after IsRange and IsRangeVariant are set, because
         // CalculateIsRepresentable reads both.
         IsRepresentable = CalculateIsRepresentable();
      }


      public T MinValue { get; }
      public long? Min { get; }

      public T MaxValue { get; }
      public long? Max { get; }

      public bool IsRangeVariant { get; }
      public bool IsRange { get; }
      public bool IsRepresentable { get; }


      /// <summary>
      /// This is rebuilt on every read, so subclasses change the text by overriding
      /// CalculateDisplayValue.
      /// </summary>
      public string DisplayValue => CalculateDisplayValue();

      protected virtual string CalculateDisplayValue()
      {
         if (IsRange == false)
            return $"{MinValue}";

         return $"{MinValue}{ValueSymbols.Separator}{MaxValue}";
      }

      private bool CalculateIsRepresentable()
      {
         if (IsRange == false)
            return CalculateIsRepresentableSingle();

         return CalculateIsRepresentableRange();
      }

      private bool CalculateIsRepresentableSingle()
      {
         return MinValue.IsRepresentable;
      }

      /// <summary>
      /// A range counts only when the field allows ranges and both ends are representable, so a
      /// range typed into a single-value field is never representable.
      /// </summary>
      private bool CalculateIsRepresentableRange()
      {
         if (IsRangeVariant)
         {
            if (MinValue.IsRepresentable)
            {
               return MaxValue.IsRepresentable;
            }
         }

         return false;
      }


      /// <summary>
      /// For example, 60 and 72 give true, while 60 and 60, or 0 and 72, give false.
      /// </summary>
      private static bool CalculateIsRange(T minValue, T maxValue)
      {
         return minValue.Value != 0 && maxValue.Value != 0 && minValue.Value != maxValue.Value;
      }


      public override string ToString()
      {
         return DisplayValue;
      }

      #region Equality

      public bool Equals(BaseRangeValue<T> other)
      {
         if (other is null)
            return false;

         if (ReferenceEquals(this, other))
            return true;

         return EqualityComparer<T>.Default.Equals(MinValue, other.MinValue) &&
                EqualityComparer<T>.Default.Equals(MaxValue, other.MaxValue) &&
                IsRangeVariant == other.IsRangeVariant;
      }

      public override bool Equals(object? obj)
      {
         if (obj is null)
            return false;

         if (ReferenceEquals(this, obj))
            return true;

         // The runtime types must match exactly, so two different subclasses are never equal even
         // when their fields match.
         if (obj.GetType() != GetType())
            return false;

         return Equals((BaseRangeValue<T>)obj);
      }

      public override int GetHashCode()
      {
         return HashCode.Combine(MinValue, MaxValue, IsRangeVariant);
      }

      #endregion
   }
}
