/*
 * Adds the logging wrapper for the login permissions call. It uses the same scope, start, outcome
 * and rethrow steps as the other login methods, and the same item type and messages as
 * LoginV2Async.
 */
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

        #region Login

        public Task<LoginResponse> LoginAsync(LoginRequest requestBody)
        {
            // Passes CancellationToken.None, so calls through this overload cannot be cancelled.
            return LoginAsync(requestBody, CancellationToken.None);
        }

        public async Task<LoginResponse> LoginAsync(LoginRequest requestBody, CancellationToken cancellationToken)
        {
            // The scope is a using block, so it closes only after the success or failure entry,
            // whichever path leaves the try.
            using (BeginServerScope(s => s.GetItemOperation(ItemType.LoginPermissions)))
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
    }
}
