namespace Pelravel.Responder.Infrastructure.Comms.Http;

/// <summary>
/// Provides the base addresses for the server for a specific client type.
/// </summary>
public interface IBaseAddressSource
{
    /// <summary>
    /// Gets the base address as URI for the specified client type.
    /// </summary>
    /// <typeparam name="TClient">The client type.</typeparam>
    /// <returns>The base address as URI.</returns>
    Uri GetBaseAddress<TClient>();

    /// <summary>
    /// Gets the base address as string for the specified client type.
    /// </summary>
    /// <typeparam name="TClient">The client type.</typeparam>
    /// <returns>The base address as string.</returns>
    string GetBaseAddressString<TClient>();
}
