/*
 * Static converters that turn optional field values into display strings. The int, height and
 * weight converters return an empty string when there is no value, while the date and address
 * converters return null. The code converter defers to the code's display extension.
 */
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Units;
using System;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.ViewModels.Fields;

public static class DisplayFieldConverters
{
    public static string ConvertCode(Code code)
    {
        return code.ToDisplayString();
    }

    public static string ConvertInt(int? value)
    {
        return !value.HasValue ? string.Empty : value.Value.ToString();
    }

    /// <summary>
    /// The height is taken to be in inches, so a value of 70 is shown in feet and inches rather
    /// than as a raw number.
    /// </summary>
    public static string ConvertHeight(double? height)
    {
        return !height.HasValue
            ? string.Empty
            : new Length(height.Value, Length.UnitType.Inch).ToStringFeetAndInches();
    }

    public static string ConvertWeight(double? weight)
    {
        // Default number formatting followed by the pound-symbol resource, e.g. 180 becomes "180"
        // plus that symbol.
        return !weight.HasValue ? string.Empty : $"{weight}{Resources.Cad_SymPound}";
    }

    public static string ConvertDate(DateOnly? dateOfBirth, string format)
    {
        return !dateOfBirth.HasValue ? null : dateOfBirth.Value.ToString(format);
    }

    public static string ConvertAddress(ICadIncidentLocationAddress address)
    {
        return address?.FullText;
    }
}
