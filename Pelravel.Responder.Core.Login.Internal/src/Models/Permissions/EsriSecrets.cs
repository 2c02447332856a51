/*
 * Wraps the optional map service token from the login reply, exposing its key and expiry.
 */
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class EsriSecrets : IEsriSecrets
{
    private readonly LoginV2EsriToken? _esriToken;

    public EsriSecrets(LoginV2EsriToken? dto)
    {
        _esriToken = dto;
    }

    public string? ApiKey => _esriToken?.EsriApiKey;
    /// <summary>
    /// Without a token the expiry reads as the current moment, never later.
    /// </summary>
    public DateTimeOffset ApiKeyExpires => _esriToken?.EsriApiKeyExpires ?? DateTimeOffset.UtcNow;
}
