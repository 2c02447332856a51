using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging
{
    public partial class LoggingLoginClient : LoggingClientBase, ILoginClient
    {
        private readonly ILoginClient _child;

        public LoggingLoginClient(LoginClient child, ILogger<LoggingLoginClient> logger) :
            base(LoggingServiceName.Login, logger)
        {
            _child = child;
        }

        #region Login

        public Task<LoginResponse> LoginAsync(LoginRequest requestBody)
        {
            return LoginAsync(requestBody, CancellationToken.None);
        }

        public async Task<LoginResponse> LoginAsync(LoginRequest requestBody, CancellationToken cancellationToken)
        {
            using (BeginServerScope(s => s.GetItemOperation(ItemType.Login)))
            {
                _logger.LogStartOperation("Getting login permissions");
                try
                {
                    var result = await _child.LoginAsync(requestBody, cancellationToken);
                    _logger.LogEndOperationSuccess("Successfully got login permissions");
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Failed to get login permissions");
                    throw;
                }
            }
        }

        #endregion

        #region StateQueryLogin

        public Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body)
        {
            return StateQueryLoginAsync(body, CancellationToken.None);
        }

        public async Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body, CancellationToken cancellationToken)
        {
            using (BeginServerScope(s => s.GetItemOperation(ItemType.StateQuery)))
            {
                _logger.LogStartOperation("Logging in to state query");
                try
                {
                    var result = await _child.StateQueryLoginAsync(body, cancellationToken);
                    _logger.LogEndOperationSuccess("Successfully logged in to state query");
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Failed to login to state query");
                    throw;
                }
            }
        }

        #endregion

        #region StateQueryLoginStatus

        public Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId)
        {
            return StateQueryLoginStatusAsync(deviceId, CancellationToken.None);
        }

        public async Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId, CancellationToken cancellationToken)
        {
            using (BeginServerScope(s => s.GetItemOperation(ItemType.StateQueryStatus)))
            {
                _logger.LogStartOperation("Getting state query login status");
                try
                {
                    var result = await _child.StateQueryLoginStatusAsync(deviceId, cancellationToken);
                    _logger.LogEndOperationSuccess("Successfully got state query login status");
                    return result;
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Failed to get state query login status");
                    throw;
                }
            }
        }

        #endregion

        #region LogoutRequest
       
        public Task LogoutAsync(LogoutRequest body)
        {
            return LogoutAsync(body, CancellationToken.None);
        }

        public async Task LogoutAsync(LogoutRequest body, CancellationToken cancellationToken)
        {
            using (BeginServerScope(s => s.SendItemOperation(ItemType.Logout)))
            {
                _logger.LogStartOperation("Begin sending logout request");
                try
                {
                    await _child.LogoutAsync(body, cancellationToken);
                    _logger.LogEndOperationSuccess("Successfully sent logout request");
                }
                catch (Exception ex)
                {
                    _logger.LogEndOperationFailure(ex, "Failed to send logout request");
                    throw;
                }
            }
        }
        #endregion
    }
}
