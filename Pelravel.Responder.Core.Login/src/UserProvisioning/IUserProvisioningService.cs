/*
 * Checks whether the user already has a PIN and stores a new one, reporting each outcome as a
 * boolean.
 */
namespace Pelravel.Responder.Core.Login.UserProvisioning
{
    public interface IUserProvisioningService
    {
        Task<bool> IsPinProvisionedAsync();

        /// <summary>
        /// If value is already provisioned, this will return false.
        /// </summary>
        /// <returns>True if value was provisioned, false otherwise.</returns>
        Task<bool> ProvisionPinAsync(string pin);
    }
}
