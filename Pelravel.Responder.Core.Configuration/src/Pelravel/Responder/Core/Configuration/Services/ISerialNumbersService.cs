namespace Pelravel.Responder.Core.Configuration.Services;

/// <summary>
/// Manages the allocation of Serial Numbers from a <see cref="SerialNumberPoolsService"/> to this device.
/// Serial Numbers are used to store records in Sharefile.
/// Before we're allowed to use the service, we need to prove that we're a device
/// that's registered with an MPlus server and <see cref="IsProvisioned"/> or
/// <see cref="WaitUntilProvisionedAsync"/> are able to tell us when we're eligible.
/// </summary>
public interface ISerialNumbersService : IServerProvisioningComponent
{
    /// <summary>
    /// Allocates a serial number from the pool corresponding to a response type.
    /// If we don't have any left, allocates more from the server.
    /// </summary>
    /// <exception cref="ResourceProvisioningException">
    /// If the current app state means that the configuration cache can't be used
    /// as a fallback for network requests.
    /// </exception>
    string AllocateNextSerialNumber(string poolType);
}
