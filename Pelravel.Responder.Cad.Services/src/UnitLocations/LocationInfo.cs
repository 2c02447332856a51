/*
 * Pairs a coordinate with the icon drawn there and gives value equality over both. Equals checks
 * Location first and then the icon definitions, and GetHashCode combines the same two values so
 * that equal instances hash alike.
 */
using System;
using Pelravel.Responder.Infrastructure.LocationServices.Location;


namespace Pelravel.Responder.Cad.Services.UnitLocations;


/// <summary>
///   <inheritdoc cref="ILocationInfo" />
/// </summary>
public class LocationInfo: ILocationInfo, IEquatable<LocationInfo>
{
  /// <inheritdoc />
  public LocationInfo(GeoCoordinate location, IIconDefinition iconDefinition)
  {
    Location = location;
    IconDefinition = iconDefinition;
  }


  /// <inheritdoc />
  public GeoCoordinate Location { get; }


  /// <inheritdoc />
  public IIconDefinition IconDefinition { get; }


  /// <inheritdoc />
  public override bool Equals(object? obj) => Equals(obj as LocationInfo);


  /// <inheritdoc />
  public bool Equals(LocationInfo? other)
  {
    if (other is null) return false;
    if (!Location.Equals(other.Location)) return false;
    // The static object.Equals counts two null icons as equal and dispatches to the icon's own
    // Equals, so IconDefinition instances compare by their fields rather than by reference.
    return Equals(IconDefinition, other.IconDefinition);
  }


  /// <inheritdoc />
  public override int GetHashCode() => HashCode.Combine(Location, IconDefinition);
}
