/*
 * Display helpers for code table entries that accept null, plus a check of whether a code belongs
 * to the current unit's agency.
 */
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;

namespace Pelravel.Responder.App.ViewModels.Cad.Extensions;

public static class CodeExtensions
{
	public static string ToDisplayString(this Code code)
	{
		if (code == null)
		{
			return string.Empty;
		}
		return code.DisplayString();
	}

	public static string GetAreaDisplayString(this Code code, bool inCoverage = false)
	{
		return code.ToDisplayString() + (inCoverage ? (" " + Resources.Cad_MonitorFilterCoverage) : string.Empty);
	}

	public static bool IsInUserAgencyOrUnknown(this Code code, ICadIdentityService identityService)
	{
		if (code != null)
		{
			// A null code, or one with an empty id, counts as a match, so an unknown agency is
			// treated as the user's own.
			return string.IsNullOrEmpty(code.Id) || code.Id == identityService.GetUnitAgencyKey();
		}
		return true;
	}
}
