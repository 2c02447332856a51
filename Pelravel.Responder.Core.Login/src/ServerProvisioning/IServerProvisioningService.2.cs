namespace Pelravel.Responder.Core.Login.ServerProvisioning;


public interface IServerProvisioningService
{
    /// <summary>
    /// Completes user provisioning
    /// </summary>
    Task FinishProvisioningAsync(CancellationToken token);

    /// <summary>
    /// Get failure type
    /// </summary>
    ProvisionExceptionType GetFailureType();
}
