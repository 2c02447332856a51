/*
 * Contract for asking whether the user needs provisioning and for waiting, with cancellation,
 * until provisioning completes.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.UserProvisioning
{
    public interface IUserProvisioningChecker
    {
        Task<bool> RequireUserProvisioningAsync();
        Task WaitUntilUserProvisioningCompleteAsync(CancellationToken cancellationToken);
    }
}
