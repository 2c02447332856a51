/*
 * The constructors of AgeParsedValue. A named age symbol ("00", "NN", "NB", "BB") keeps its text
 * and type, has no numeric value and is representable when the symbol is known. A whole number is
 * a numeric age, representable when above zero.
 */
using System.Globalization;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;

public readonly partial struct AgeParsedValue
{
    public AgeParsedValue(string ageSymbol)
    {
        DisplayValue = ageSymbol;
        IsRepresentable = ValueSymbols.AgeSymbols.TryGetValue(ageSymbol, out var ageType);
        AgeType = ageType;
    }

    public AgeParsedValue(long age)
    {
        DisplayValue = age.ToString(CultureInfo.InvariantCulture);
        Value = age;
        IsRepresentable = age > 0;
        AgeType = AgeType.Numeric;
    }
}
