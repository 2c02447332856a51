namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    public enum RouteError
    {
        /// <summary>
        /// The device does not have a current location to use as the starting point
        /// </summary>
        NoCurrentLocation,
        /// <summary>
        /// A route could not be found
        /// </summary>
        RouteNotFound,
        /// <summary>
        /// Programming error or unusual Esri error
        /// </summary>
        Unexpected,
        /// <summary>
        /// Operation was cancelled by the client
        /// </summary>
        Cancelled
    }
}
