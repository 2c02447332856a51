/*
 * Area, sector and beat keys that together describe one boundary.
 */
namespace Pelravel.Responder.Core.LocationServices.Gis;

public interface IGisCadBoundary
{
    string AreaKey { get; }
    string SectorKey { get; }
    string BeatKey { get; }
}
