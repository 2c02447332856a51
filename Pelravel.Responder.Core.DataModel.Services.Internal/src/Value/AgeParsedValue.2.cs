/*
 * Holds one parsed age: its display text, an optional numeric value, a representable flag and an
 * age type. Parsing accepts either a known age symbol or a whole number. Equality and hashing
 * cover all four properties. Ordering uses only the numeric value.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value
{
  public readonly partial struct AgeParsedValue : IEquatable<AgeParsedValue>, IParsedMeasurementValue
  {
    public string                   DisplayValue   { get; }
    public long?                    Value          { get; }
    public bool                     IsRepresentable { get; }
    public AgeType                  AgeType        { get; }

    /// <summary>
    /// Null or whitespace input gives Invalid and false. Symbols are checked before numbers. On the
    /// two success paths the constructed value is stored in ageValue even when it is not
    /// representable and the method returns false.
    /// </summary>
    public static bool TryParse(string? value, out AgeParsedValue ageValue)
    {
      if (!string.IsNullOrWhiteSpace(value))
      {
        // Trimming first lets " 12 " match the same symbol key or number as "12".
        value = value.Trim();

        if (ValueSymbols.AgeSymbols.ContainsKey(value))
        {
          ageValue = new AgeParsedValue(value);
          return ageValue.IsRepresentable;
        }

        if (long.TryParse(value, out var integerAge))
        {
          ageValue = new AgeParsedValue(integerAge);
          return ageValue.IsRepresentable;
        }
      }

      ageValue = Invalid;
      return false;
    }

    /// <summary>
    /// The default struct: null DisplayValue and Value, IsRepresentable false, and the default
    /// AgeType.
    /// </summary>
    public static AgeParsedValue Invalid => default;

    public override string ToString() => DisplayValue ?? "";

    public static bool operator ==(AgeParsedValue obj1, AgeParsedValue obj2) => obj1.Equals(obj2);
    public static bool operator !=(AgeParsedValue obj1, AgeParsedValue obj2) => !(obj1 == obj2);

    /// <summary>
    /// These comparisons are false whenever either Value is null. So Invalid &lt;= Invalid is
    /// false, while Invalid == Invalid is true.
    /// </summary>
    public static bool operator >(AgeParsedValue obj1, AgeParsedValue obj2) =>
      obj1.Value > obj2.Value && obj1.Value.HasValue && obj2.Value.HasValue;

    public static bool operator <(AgeParsedValue obj1, AgeParsedValue obj2) =>
      obj1.Value < obj2.Value && obj1.Value.HasValue && obj2.Value.HasValue;

    public static bool operator >=(AgeParsedValue obj1, AgeParsedValue obj2) =>
      obj1.Value >= obj2.Value && obj1.Value.HasValue && obj2.Value.HasValue;

    public static bool operator <=(AgeParsedValue obj1, AgeParsedValue obj2) =>
      obj1.Value <= obj2.Value && obj1.Value.HasValue && obj2.Value.HasValue;

    /// <summary>
    /// Two ages with the same Value but different DisplayValue are unequal.
    /// </summary>
    public bool Equals(AgeParsedValue other) =>
      DisplayValue == other.DisplayValue &&
      Value        == other.Value &&
      IsRepresentable == other.IsRepresentable &&
      AgeType        == other.AgeType;

    public override bool Equals(object? obj) => obj is AgeParsedValue other && Equals(other);

    public override int GetHashCode() => HashCode.Combine(DisplayValue, Value, IsRepresentable, (int)AgeType);
  }

  public static class AgeTypeExtensions
  {
    public static bool IsBabyAge(this AgeType ageType)
    {
      // Only Baby, Month and Week count. Neonatal, NewBorn and every other type return false.
      return ageType switch
             {
               AgeType.Baby     => true,
               AgeType.Month    => true,
               AgeType.Week     => true,
               _             => false
             };
    }
  }
}
