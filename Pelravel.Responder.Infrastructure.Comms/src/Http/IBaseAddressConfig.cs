namespace Pelravel.Responder.Infrastructure.Comms.Http;

/// <summary>
/// Configuration for base addresses.
/// </summary>
public interface IBaseAddressConfig
{
    /// <summary>
    /// Gets the client type for the base address configuration.
    /// </summary>
    /// <returns>The client type.</returns>
    public Type ClientType { get; }

    /// <summary>
    /// Gets the base address for the configuration.
    /// </summary>
    /// <param name="serviceProvider">Service provider for dependency injection.</param>
    /// <returns>The base address.</returns>
    public string GetBaseAddress(IServiceProvider serviceProvider);
}
