/*
 * Immutable record of a person and how they appear on the map; only Id is expected, while names,
 * unit call sign and location info may all be null.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Cad.UnitLocations;

public class UnitPersonLocation : IUnitPersonLocation
{
	public UnitPersonLocation(string id, string? firstName, string? lastName, string? unitCallSign, ILocationInfo? locationInfo)
	{
		Id = id;
		FirstName = firstName;
		LastName = lastName;
		UnitCallSign = unitCallSign;
		LocationInfo = locationInfo;
	}

	public string Id { get; }
	public string? FirstName { get; }
	public string? LastName { get; }
	public string? UnitCallSign { get; }
	public ILocationInfo? LocationInfo { get; }
}
