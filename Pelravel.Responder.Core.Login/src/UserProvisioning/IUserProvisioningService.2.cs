namespace Pelravel.Responder.Core.Login.UserProvisioning;

/// <summary>
/// Provides provisioning for pin.
/// </summary>
public interface IUserProvisioningService
{
    /// <summary>
    /// Provisions the pin.
    /// The IUserPinStorageService's CanProvisionPin method should be called to establish that the action can execute.
    /// </summary>
    Task<bool> ProvisionPinAsync(string pin);

    /// <summary>
    /// Returns true if User has a provisioned pin.
    /// </summary>
    Task<bool> IsPinProvisionedAsync();
}
