/*
 * Holds one parsed age: display text, an optional numeric value, whether it is representable, and
 * an age type. Text is parsed either as a named age symbol or as a whole number, and the
 * constructors decide whether the result is representable. Equality compares all four properties,
 * while the ordering operators compare only the numeric values.
 */
using BarcodeParser.Util;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;

public readonly partial struct AgeParsedValue : 
    IEquatable<AgeParsedValue>,
    IParsedMeasurementValue
{
    public string? DisplayValue { get; }
    public long? Value { get; }
    public bool IsRepresentable { get; }
    public AgeType AgeType { get; }
    
    /// <summary>
    /// Null, empty or whitespace input returns false with Invalid. The text is trimmed before
    /// lookup, so " 12 " parses as 12, and symbols are tried before numbers. If the text parses but
    /// the built value is not representable, the method returns false yet still hands out that
    /// value rather than Invalid.
    /// </summary>
    public static bool TryParse(string value, out AgeParsedValue ageValue)
    {
        if (!string.IsNullOrWhiteSpace(value))
        {
            value = value.Trim();
            
            if (ValueSymbols.AgeSymbols.ContainsKey(value))
            {
                ageValue = new AgeParsedValue(value);
                return ageValue.IsRepresentable;
            }
            
            if (long.TryParse(value, out var number))
            {
                ageValue = new AgeParsedValue(number);
                return ageValue.IsRepresentable;
            }
        }
        
        ageValue = Invalid;
        return false;
    }
    
    /// <summary>
    /// The default struct: null display text, null value and not representable.
    /// </summary>
    public static AgeParsedValue Invalid => default;

    public override string ToString()
    {
        return DisplayValue ?? "";
    }
    
    public static bool operator ==(AgeParsedValue obj1, AgeParsedValue obj2)
    {
        return obj1.Equals(obj2);
    }

    public static bool operator !=(AgeParsedValue obj1, AgeParsedValue obj2)
    {
        return !(obj1 == obj2);
    }

    public static bool operator >(AgeParsedValue obj1, AgeParsedValue obj2)
    {
        // Each ordering operator is false whenever either side has no numeric value. So Invalid
        // compares false against everything, even against itself with >= and <=.
        return (obj1.Value > obj2.Value) && obj1.Value.HasValue && obj2.Value.HasValue;
    }
    
    public static bool operator <(AgeParsedValue obj1, AgeParsedValue obj2)
    {
        return (obj1.Value < obj2.Value) && obj1.Value.HasValue && obj2.Value.HasValue;
    }

    public static bool operator >=(AgeParsedValue obj1, AgeParsedValue obj2)
    {
        return (obj1.Value >= obj2.Value) && obj1.Value.HasValue && obj2.Value.HasValue;
    }

    public static bool operator <=(AgeParsedValue obj1, AgeParsedValue obj2)
    {
        return (obj1.Value <= obj2.Value) && obj1.Value.HasValue && obj2.Value.HasValue;
    }

    public bool Equals(AgeParsedValue other)
    {
        return DisplayValue == other.DisplayValue &&
               Value == other.Value &&
               IsRepresentable == other.IsRepresentable &&
               AgeType == other.AgeType;
    }

    public override bool Equals(object? obj) =>
        obj is AgeParsedValue other && Equals(other);

    public override int GetHashCode() => 
        HashCode.Combine(DisplayValue, Value, IsRepresentable, AgeType);
}
