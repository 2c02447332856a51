/*
 * Pairs a coordinate with the icon used to draw it, with value equality and hashing over both.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Cad.UnitLocations;

public class LocationInfo : ILocationInfo, IEquatable<LocationInfo>
{
	public LocationInfo(GeoCoordinate location, IIconDefinition iconDefinition)
	{
		Location = location;
		IconDefinition = iconDefinition;
	}

	public GeoCoordinate Location { get; }
	public IIconDefinition IconDefinition { get; }

	public override bool Equals(object? obj)
	{
		return Equals(obj as LocationInfo);
	}

	public bool Equals(LocationInfo? other)
	{
		// The static object.Equals returns true for the same reference, false when only one side
		// is null, and otherwise calls the icon's own Equals, which for IconDefinition compares
		// all fields.
		return other != null && Location.Equals(other.Location) && Equals(IconDefinition, other.IconDefinition);
	}

	public override int GetHashCode()
	{
		return HashCode.Combine(Location, IconDefinition);
	}
}
