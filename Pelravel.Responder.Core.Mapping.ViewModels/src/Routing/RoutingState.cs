/*
 * The stages of a route's lifecycle; the values are implicit, so Idle is 0 and Error is 4.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

public enum RoutingState
{
    Idle,
    Calculating,
    Routing,
    Navigating,
    Error
}
