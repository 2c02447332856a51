using Pelravel.Responder.Infrastructure.Comms.Http;

namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Enum representing the outcome of a communication operation.
/// </summary>
public enum CommsOperationOutcome
{
    /// <summary>
    /// Indicates the operation was successful.
    /// </summary>
    Success,
    
    /// <summary>
    /// Indicates an error occurred during the operation.
    /// </summary>
    Error,
    
    /// <summary>
    /// Indicates an authentication failure has been detected.
    /// </summary>
    AuthenticationFailure
}
