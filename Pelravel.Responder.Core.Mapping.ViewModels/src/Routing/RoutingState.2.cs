namespace Pelravel.Responder.Core.Mapping.ViewModels.Routing;

/// <summary>
/// State for <see cref="IMapRoutingViewModel"/>
/// </summary>
public enum RoutingState
{
    /// <summary>
    /// Nothing is occuring. Can navigate to <seealso cref="Calculating"/>.
    /// </summary>
    Idle,

    /// <summary>
    /// Calculating a free route. Can navigate to <seealso cref="Idle"/>, <seealso cref="Routing"/>, or <seealso cref="Error"/>.
    /// </summary>
    Calculating,

    /// <summary>
    /// Calculated a route, but not navigating. Can navigate to <seealso cref="Navigating"/> or <seealso cref="Idle"/>.
    /// </summary>
    Routing,

    /// <summary>
    /// Calculated a route, and actively being navigated and tracked. Can navigate to <seealso cref="Idle"/> or <seealso cref="Error"/>.
    /// </summary>
    Navigating,

    /// <summary>
    /// Error has occurred. Can navigate to <seealso cref="Idle"/>, or maybe <seealso cref="Calculating"/>.
    /// </summary>
    Error,
}
