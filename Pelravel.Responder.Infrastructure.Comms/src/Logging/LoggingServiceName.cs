using JetBrains.Annotations;

namespace Pelravel.Responder.Infrastructure.Comms.Logging;

/// <summary>
/// Service name used in logging records for communications.
/// </summary>
public enum LoggingServiceName
{
    /// <summary>
    /// Service for searching records.
    /// </summary>
    [UsedImplicitly]
    Search,

    /// <summary>
    /// Service for distributing data from the server to the users and vice versa.
    /// </summary>
    [UsedImplicitly]
    Distribution,

    /// <summary>
    /// Service for obtaining code tables like categories, ranks, etc.
    /// </summary>
    [UsedImplicitly]
    CodeTables,

    /// <summary>
    /// Service for remote access to a global serial number generator.
    /// </summary>
    [UsedImplicitly]
    SerialNumbers,

    /// <summary>
    /// Service for getting the configuration to personalize the app.
    /// </summary>
    [UsedImplicitly]
    Configuration,

    /// <summary>
    /// Service for sending user's location to the server and obtaining routes.
    /// It may be used to send messages from/to the mobile devices later.
    /// </summary>
    [UsedImplicitly]
    Location,

    /// <summary>
    /// Service for accessing cases notes.
    /// </summary>
    [UsedImplicitly]
    Notes,

    /// <summary>
    /// Service for accessing cases CAD data.
    /// </summary>
    [UsedImplicitly]
    Cad,

    /// <summary>
    /// Service for accessing cases records.
    /// </summary>
    [UsedImplicitly]
    Records,

    /// <summary>
    /// Service for accessing cases evidence.
    /// </summary>
    [UsedImplicitly]
    Evidence,

    /// <summary>
    /// Service for accessing cases login.
    /// </summary>
    [UsedImplicitly]
    Login,

    /// <summary>
    /// Service for accessing agency information.
    /// </summary>
    [UsedImplicitly]
    Agency,            
}
