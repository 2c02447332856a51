/*
 * Converts display and incident icon border shapes from the streaming API into the app's single
 * IconBorderShape. Both overloads map the six named shapes one to one, and null or any unlisted
 * value falls back to Circle.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;


namespace Pelravel.Responder.Cad.Services.UnitLocations;


public static class IconBorderShapeExtensions
{
  public static IconBorderShape ToBorderShape(this DisplayIconBorderShape? shape)
  {
    return shape switch
    {
      DisplayIconBorderShape.Circle => IconBorderShape.Circle,
      DisplayIconBorderShape.Diamond => IconBorderShape.Diamond,
      DisplayIconBorderShape.Triangle => IconBorderShape.Triangle,
      DisplayIconBorderShape.Hexagon => IconBorderShape.Hexagon,
      DisplayIconBorderShape.Site => IconBorderShape.Site,
      DisplayIconBorderShape.Square => IconBorderShape.Square,
      _ => IconBorderShape.Circle
    };
  }
  
  /// <summary>
  /// Mirrors the display overload case for case. A shape added to IncidentIconBorderShape but not
  /// listed here comes out as Circle.
  /// </summary>
  public static IconBorderShape ToBorderShape(this IncidentIconBorderShape? shape)
  {
    return shape switch
    {
      IncidentIconBorderShape.Circle => IconBorderShape.Circle,
      IncidentIconBorderShape.Diamond => IconBorderShape.Diamond,
      IncidentIconBorderShape.Triangle => IconBorderShape.Triangle,
      IncidentIconBorderShape.Hexagon => IconBorderShape.Hexagon,
      IncidentIconBorderShape.Site => IconBorderShape.Site,
      IncidentIconBorderShape.Square => IconBorderShape.Square,
      _ => IconBorderShape.Circle
    };
  }
}
