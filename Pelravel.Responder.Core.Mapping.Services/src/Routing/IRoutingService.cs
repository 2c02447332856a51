namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// Handles routing solving.
    /// May optimize request so that multiple <see cref="IRouter.SolveAsync"/> operations to the same or very similar destination
    /// would use no more network resources than one operation would.
    /// </summary>
    /// <remarks>
    /// Some caching of routes may occur, so that repeated instances of navigation to the same or similar destinations will be as quick as possible.
    /// </remarks>
    public interface IRoutingService
    {
        IRouter CreateRouter(RouteStop destination);

        IRouteTracker CreateTracker(IRouter router);
    }
}
