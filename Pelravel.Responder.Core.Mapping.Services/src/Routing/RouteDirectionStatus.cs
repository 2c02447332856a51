namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// The status of destination arrival.
    /// </summary>
    public enum RouteDirectionStatus
    {
        /// <summary>
        /// The destination is or has not been reached, or where the user is once they reach it.
        /// </summary>
        NotReached,
        /// <summary>
        /// The user is approaching, but has not reached, the destination with correct heading and angle of approach.
        /// </summary>
        Approaching,
        /// <summary>
        /// The user has reached the destination with correct heading and angle of approach.
        /// </summary>
        Reached
    }
}
