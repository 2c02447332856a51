namespace Pelravel.Responder.Infrastructure.Comms.Identity;

/// <summary>
/// Responsible for returning the current login for a user session and the STS client to access to the server.
/// </summary>
public interface IUserTokensSource
{
    /// <summary>
    /// Gets the user tokens asynchronously. Logs in if not already logged in.
    /// </summary>
    /// <returns>A task that represents the asynchronous operation. The task result contains the tokens if login was successful, otherwise null.</returns>
    Task<IUserTokens> GetTokens(CancellationToken cancellationToken);

    /// <summary>
    /// Invalidates the cached tokens.
    /// </summary>
    Task InvalidateTokensAsync(CancellationToken cancellationToken);
}
