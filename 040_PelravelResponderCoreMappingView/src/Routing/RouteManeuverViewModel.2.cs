using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing
{
    public class RouteManeuverViewModel : ViewModelBase
    {
        public RouteManeuverViewModel(RouteDirectionManeuverType maneuverType, string directionText, double? length)
        {
            ManeuverType = maneuverType;
            DirectionText = directionText;
            Length = length;
        }

        public RouteDirectionManeuverType ManeuverType { get; }
        public double? Length { get; }
        public string DirectionText { get; }
    }
}
