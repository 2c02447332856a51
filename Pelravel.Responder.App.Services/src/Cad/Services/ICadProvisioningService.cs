/*
 * Exposes CAD provisioning as a server provisioning component. It offers a current snapshot that
 * may be null, an awaitable getter and a StateChanged event.
 */
using Pelravel.Responder.Core.Configuration.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Cad.Services
{
    public interface ICadProvisioningService : IServerProvisioningComponent
    {
        event EventHandler StateChanged;

        /// <summary>
        /// May be null starting up
        /// </summary>
        ICadProvisioning Provisioning { get; }

        /// <summary>
        /// Awaitable alternative to Provisioning, which may still be null during startup. It can be
        /// cancelled through the token.
        /// </summary>
        Task<ICadProvisioning> GetProvisioningAsync(CancellationToken cancellationToken = default);

        bool HasIncidentCreationProvisioning();
    }
}
