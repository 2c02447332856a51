/*
 * Builds age ranges from text or from an Age. Each end uses the parsed-age rules, and the range
 * base class decides whether the whole range is valid.
 */
using BarcodeParser.Util;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;

public class AgeRangeValue : BaseRangeValue<AgeParsedValue>
{
    public AgeRangeValue(AgeParsedValue min, AgeParsedValue max, bool isRangeVariant) 
        : base(min, max, isRangeVariant)
    {
    }
    
    public AgeRangeValue(AgeParsedValue min, AgeParsedValue max, bool isRangeVariant, bool isRange)
        : base(min, max, isRangeVariant, isRange)
    {
    }

    public static bool TryParseValid(string? value, bool isRangeVariant, out AgeRangeValue ageValue)
    {
        var separatedValue = SeparatedValue.Separate(value);
        // The parse result is not checked here: min keeps whatever TryParse produced, and the base
        // class's IsRepresentable decides the return value. Without a separator the single value
        // becomes both ends, so "5" gives min = max = 5 with isRange false.
        AgeParsedValue.TryParse(separatedValue.Min, out var min);
        
        if (separatedValue.ContainsSeparator)
        {
            AgeParsedValue.TryParse(separatedValue.Max, out var max);
            ageValue = new AgeRangeValue(min, max, isRangeVariant, true);
        }
        else
            ageValue = new AgeRangeValue(min, min, isRangeVariant, false);
        
        return ageValue.IsRepresentable;
    }
    
    public static bool FromAge(Age age, bool isRangeVariant, out AgeRangeValue ageValue)
    {
        var min = CalculateMinFromAge(age);
        ageValue = new AgeRangeValue(min, min, isRangeVariant, false);
        return ageValue.IsRepresentable;
    }
    
    private static AgeParsedValue CalculateMinFromAge(Age age)
    {
        // Under one year, the age becomes a named type chosen by days and built from that type's
        // description: 0 days is Neonatal, 1 to 6 days is NewBorn, and 7 or more is Baby. For
        // example, 0 years 3 days gives NewBorn, while 2 years gives the number 2.
        if (age.Years == 0)
        {
            AgeType ageType;
            var days = age.Days;
            if (days < 7)
            {
                ageType = days == 0 ? AgeType.Neonatal : AgeType.NewBorn;
            }
            else
            {
                ageType = AgeType.Baby;
            }
            
            return new AgeParsedValue(ageType.GetDescription());
        }
        
        return new AgeParsedValue(age.Years);
    }
}
