/*
 * Lets callers check, or await, a component's server provisioning.
 */
namespace Pelravel.Responder.Core.Configuration.Services;

public interface IServerProvisioningComponent
{
    bool IsProvisioned();
    Task WaitUntilProvisionedAsync(CancellationToken cancellationToken);
}
