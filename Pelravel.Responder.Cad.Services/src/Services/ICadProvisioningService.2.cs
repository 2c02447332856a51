/*
 * Supplies CAD provisioning both as a property and through an awaitable, cancellable getter,
 * raises StateChanged, and reports whether incident-creation provisioning exists.
 */
using Pelravel.Responder.Core.Configuration.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Services
{
    public interface ICadProvisioningService : IServerProvisioningComponent // for purpose of wiring in client configuration
    {
        event EventHandler StateChanged;
        ICadProvisioning Provisioning { get; }
        /// <summary>
        /// The token defaults to CancellationToken.None.
        /// </summary>
        Task<ICadProvisioning> GetProvisioningAsync(CancellationToken cancellationToken = default(CancellationToken));
        bool HasIncidentCreationProvisioning();
    }
}
