/*
 * Holds one turn-by-turn route step for display: its maneuver type, instruction text and an
 * optional length, all fixed at construction.
 */
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

public class RouteManeuverViewModel : ViewModelBase
{
    public RouteManeuverViewModel(RouteDirectionManeuverType maneuverType, string directionText, double? length = null)
    {
        ManeuverType = maneuverType;
        DirectionText = directionText;
        Length = length;
    }
    
    public RouteDirectionManeuverType ManeuverType { get; }
    /// <summary>
    /// Null when no length was supplied.
    /// </summary>
    public double? Length { get; }
    public string DirectionText { get; }
}
