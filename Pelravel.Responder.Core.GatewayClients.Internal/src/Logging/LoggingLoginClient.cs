/*
 * Wraps the generated login client so that every gateway call runs inside a server log scope and
 * gets a start entry, then either a success or a failure entry. Each method with no token passes
 * CancellationToken.None to its token-taking overload, which does the work. That overload opens
 * the scope, logs the start, awaits the wrapped client, logs the outcome and returns the wrapped
 * result or rethrows its exception unchanged. No state is shared between calls beyond the wrapped
 * client and the logger held by the base class.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public partial class LoggingLoginClient : LoggingClientBase, ILoginClient
{
    private readonly ILoginClient _child;

    /// <summary>
    /// The wrapped client is requested as the concrete LoginClient rather than ILoginClient. This
    /// means the container must register that type on its own, and resolving the interface to this
    /// wrapper cannot feed the wrapper back into itself.
    /// </summary>
    public LoggingLoginClient(LoginClient child, ILogger<LoggingLoginClient> logger)
        : base(LoggingServiceName.Login, logger)
    {
        _child = child;
    }

    /// <summary>
    /// The call cannot be cancelled, because the token-taking overload receives
    /// CancellationToken.None.
    /// </summary>
    public Task<LoginV2Response> LoginV2Async(LoginRequest body) => LoginV2Async(body, CancellationToken.None);

    public async Task<LoginV2Response> LoginV2Async(LoginRequest body, CancellationToken cancellationToken)
    {
        // The scope is disposed when the method exits, after the success or failure entry is
        // written, so both outcome entries fall inside it.
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.LoginPermissions));
        _logger.LogStartOperation("Getting login permissions");
        try
        {
            var response = await _child.LoginV2Async(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got login permissions");
            return response;
        }
        catch (Exception e)
        {
            // Every exception takes this path, including a cancellation from the token, so a
            // cancelled call is logged as a failure.
            _logger.LogEndOperationFailure(e, "Failed to get login permissions");
            // A bare throw rethrows the original exception with its stack trace intact, so callers
            // see exactly what the wrapped client raised.
            throw;
        }
    }

    public Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body) =>
        StateQueryLoginAsync(body, CancellationToken.None);

    public async Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body, CancellationToken cancellationToken)
    {
        // Login is scoped as a send operation here, while the permissions and status calls are
        // scoped as get operations.
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.StateQueryLogin));
        _logger.LogStartOperation("Logging in to state query");
        try
        {
            var response = await _child.StateQueryLoginAsync(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully logged in to state query");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to login to state query");
            throw;
        }
    }

    public Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId) =>
        StateQueryLoginStatusAsync(deviceId, CancellationToken.None);

    public async Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId, CancellationToken cancellationToken)
    {
        using var scope = BeginServerScope(s => s.GetItemOperation(ItemType.StateQueryLoginStatus));
        _logger.LogStartOperation("Getting state query login status");
        try
        {
            var response = await _child.StateQueryLoginStatusAsync(deviceId, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully got state query login status");
            return response;
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to get state query login status");
            throw;
        }
    }

    public Task LogoutAsync(LogoutRequest body) => LogoutAsync(body, CancellationToken.None);

    public async Task LogoutAsync(LogoutRequest body, CancellationToken cancellationToken)
    {
        using var scope = BeginServerScope(s => s.SendItemOperation(ItemType.LogoutRequest));
        _logger.LogStartOperation("Begin sending logout request");
        try
        {
            // The success entry is written only after the awaited logout completes, because there
            // is no response to return.
            await _child.LogoutAsync(body, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully sent logout request");
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Failed to send logout request");
            throw;
        }
    }
}
