/*
 * CAD model with a map position and an icon, where LocationUpdated signals a new position.
 * Location is nullable, but Icon is not.
 */
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using System;

namespace Pelravel.Responder.Cad.Services.Models;

public interface ICadLocationEntity
{
    public event EventHandler? LocationUpdated;

    GeoCoordinate? Location { get; }
    IIconDefinition Icon { get; }
}
