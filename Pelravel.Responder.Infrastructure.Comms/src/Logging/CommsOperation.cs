using JetBrains.Annotations;

namespace Pelravel.Responder.Infrastructure.Comms.Logging;

/// <summary>
/// Operation code used in logging records for communications.
/// </summary>
public enum CommsOperation
{
    /// <summary>
    /// Client pull operation (initiated by the client to pull data from the server).
    /// </summary>
    [UsedImplicitly]
    ClientPull,

    /// <summary>
    /// Client push operation (initiated by the client to push data to the server).
    /// </summary>
    [UsedImplicitly]
    ClientPush,

    /// <summary>
    /// Server push operation (push to client).
    /// </summary>
    [UsedImplicitly]
    ServerPush,

    /// <summary>
    /// HTTP request.
    /// </summary>
    [UsedImplicitly]
    Http,

    /// <summary>
    /// Web Socket connection.
    /// </summary>
    [UsedImplicitly]
    WebSocketConnect,

    /// <summary>
    /// Web Socket send operation.
    /// </summary>
    [UsedImplicitly]
    WebSocketSend,

    /// <summary>
    /// Web Socket receive operation.
    /// </summary>
    [UsedImplicitly]
    WebSocketReceive,

    /// <summary>
    /// Distribution change.
    /// </summary>
    [UsedImplicitly]
    DistributionChange,

    /// <summary>
    /// Get distribution changes. From a specific distribution or from all distributions.
    /// </summary>
    [UsedImplicitly]
    DistributionChanges,

    /// <summary>
    /// Get distribution initialization data.
    /// </summary>
    [UsedImplicitly]
    DistributionInitialization,

    /// <summary>
    /// Get pending distribution changes.
    /// </summary>
    [UsedImplicitly]
    PendingDistributionChanges,

    /// <summary>
    /// Solve an ArcGIS route.
    /// </summary>
    [UsedImplicitly]
    SolveArcGisRoute
}
