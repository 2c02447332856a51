namespace Pelravel.Responder.Infrastructure.Comms.Http;

/// <summary>
/// Specifies the logging options for HTTP requests.
/// </summary>
public enum HttpLoggingOption
{
    /// <summary>
    /// Logs everything with full detail.
    /// </summary>
    Full,

    /// <summary>
    /// Logs everything but uses a sanitized URL that masks path segments.
    /// </summary>
    SensitiveUrl,

    /// <summary>
    /// Logs nothing.
    /// </summary>
    None
}
