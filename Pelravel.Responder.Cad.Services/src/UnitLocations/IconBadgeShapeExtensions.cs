/*
 * Converts the streaming API's badge shape to the app's own. Null and any value other than Circle
 * or PlayButton become Circle.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;


namespace Pelravel.Responder.Cad.Services.UnitLocations;


public static class IconBadgeShapeExtensions
{
  public static IconBadgeShape ToBadgeShape(this DisplayIconBadgeShape? shape)
  {
    return shape switch
    {
      DisplayIconBadgeShape.Circle => IconBadgeShape.Circle,
      DisplayIconBadgeShape.PlayButton => IconBadgeShape.PlayButton,
      _ => IconBadgeShape.Circle
    };
  }
}
