/*
 * Lets callers either poll provisioning with IsProvisioned or await it, cancellably, with
 * WaitUntilProvisionedAsync.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Configuration.Services
{
    public interface IServerProvisioningComponent
    {
        bool IsProvisioned();

        Task WaitUntilProvisionedAsync(CancellationToken cancellationToken);
    }
}
