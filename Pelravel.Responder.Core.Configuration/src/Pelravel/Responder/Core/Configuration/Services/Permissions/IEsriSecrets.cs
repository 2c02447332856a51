/*
 * Holds an Esri Maps API key, which may be null, and its expiry time.
 */
namespace Pelravel.Responder.Core.Configuration.Services.Permissions;

/// <summary>
/// Credentials for accessing Esri Maps that aren't cached
/// for each user the way Esri Maps are.
/// </summary>
public interface IEsriSecrets
{
    string? ApiKey { get; }
    DateTimeOffset ApiKeyExpires { get; }
}
