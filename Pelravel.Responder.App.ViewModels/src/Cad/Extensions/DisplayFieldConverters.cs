/*
 * Turns nullable field values into display strings. Missing numbers, heights and weights give an
 * empty string, while missing dates and addresses return null.
 */
using System;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Units;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class DisplayFieldConverters
{
	public static string ConvertCode(Code code)
	{
		return code.ToDisplayString();
	}

	public static string ConvertInt(int? value)
	{
		if (!value.HasValue)
		{
			return string.Empty;
		}
		return value.Value.ToString();
	}

	public static string ConvertHeight(double? height)
	{
		if (!height.HasValue)
		{
			return string.Empty;
		}
		// The value is read as inches and shown as feet and inches, so 70 is shown as 5 feet 10
		// inches.
		return new Length(height.Value, Length.UnitType.Inches).ToStringFeetAndInches();
	}

	public static string ConvertWeight(double? weight)
	{
		if (!weight.HasValue)
		{
			return string.Empty;
		}
		// The number is printed as it is, followed by the pound symbol from resources.
		return $"{weight}{Resources.Cad_SymPound}";
	}

	public static string ConvertDate(DateOnly? dateOfBirth, string format)
	{
		return dateOfBirth?.ToString(format);
	}

	public static string ConvertAddress(ICadIncidentLocationAddress address)
	{
		return address?.FullText;
	}
}
