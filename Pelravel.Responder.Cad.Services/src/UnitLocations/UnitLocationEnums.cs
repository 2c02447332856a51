/*
 * Marker border and badge shapes; Circle is the default in both enums.
 */
namespace Pelravel.Responder.Cad.Services.UnitLocations;

public enum IconBorderShape
{
    Circle,
    Diamond,
    Triangle,
    Hexagon,
    Site,
    Square
}

public enum IconBadgeShape
{
    Circle,
    PlayButton
}
