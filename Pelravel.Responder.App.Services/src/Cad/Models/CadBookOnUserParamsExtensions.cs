/*
 * Copies the six sign-on fields from user parameters into a new object that also carries monitor
 * areas; null input returns null.
 */
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.App.Services.Cad.Models;

public static class CadBookOnUserParamsExtensions
{
	public static CadBookedOnWithMonitorAreas? ToBookedOnWithMonitorAreas(this CadBookOnUserParams? bookOnUserParams, ICollection<string?> monitorAreas)
	{
		if (bookOnUserParams is null)
		{
			return null;
		}

		// The given collection replaces the default empty one as the same reference, so later
		// changes by the caller show in the result.
		return new CadBookedOnWithMonitorAreas
		{
			UnitNumber = bookOnUserParams.UnitNumber,
			VehicleId = bookOnUserParams.VehicleId,
			RoleId = bookOnUserParams.RoleId,
			CoverageAreaId = bookOnUserParams.CoverageAreaId,
			Sector = bookOnUserParams.Sector,
			Beat = bookOnUserParams.Beat,
			MonitorAreas = monitorAreas
		};
	}
}
