/*
 * Reports whether the distribution gateway is reachable by creating a fresh client and calling its
 * liveness check, turning any exception into false.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Distribution.Internal.Status
{
    public class DistributionConnectionChecker : IConnectionChecker
    {
        private readonly ILogger<DistributionConnectionChecker> _logger;
        private readonly IFactory<IDistributionClient> _clientFactory;
        public DistributionConnectionChecker(ILogger<DistributionConnectionChecker> logger,
                                         IFactory<IDistributionClient> clientFactory)
        {
            _logger = logger;
            _clientFactory = clientFactory;
        }

        /// <summary>
        /// A new client is created for each check; any exception, including cancellation or a
        /// failure inside Create, yields false instead of propagating, and the exception itself is
        /// not passed to the logger.
        /// </summary>
        public async Task<bool> IsConnectionAvailableAsync(CancellationToken cancellationToken)
        {
            try
            {
                _logger.LogInformation("Checking liveness");
                IDistributionClient client = _clientFactory.Create();
                await client.CheckLivenessAsync(cancellationToken);
                _logger.LogInformation("Check liveness succeeded");
                return true;
            }
            catch
            {
                _logger.LogInformation("Check liveness failed");
                return false;
            }
        }
    }
}
