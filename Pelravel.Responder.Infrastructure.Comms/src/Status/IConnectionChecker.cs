namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Interface for checking network connection status.
/// </summary>
/// This is here because some platforms like MAUI have APIs to determine when networking is down.
/// On Windows and Linux, we use the ConnectionChecker implementation that validates connectivity by contacting the server.
public interface IConnectionChecker
{
    /// <summary>
    /// Checks if the network connection is available asynchronously.
    /// </summary>
    /// <param name="cancellationToken">A token to cancel the operation.</param>
    /// <returns>A task representing the asynchronous operation, with a boolean result indicating if the connection is available.</returns>
    Task<bool> IsConnectionAvailableAsync(CancellationToken cancellationToken);
}
