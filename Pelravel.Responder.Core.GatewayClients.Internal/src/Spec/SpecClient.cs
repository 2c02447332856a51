/*
 * The spec client: the gateway's agency spec manifest, a spec body read from a URL the manifest
 * lists, and a print item copied to a stream, each asked for in the format the caller supports.
 * A failure status throws ApiException with the body.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Agency.Resources;
using Pelravel.Responder.Core.GatewayClients.Base;
using Pelravel.Responder.Core.GatewayClients.Spec;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Spec;

public class SpecClient : BaseClient, ISpecClient
{
    private const string FormatHeader = "Accept-Version";

    private readonly HttpClient _httpClient;

    public SpecClient(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    public Task LivenessAsync() => LivenessAsync(CancellationToken.None);

    public Task LivenessAsync(CancellationToken cancellationToken) =>
        SendAsync<object>(_httpClient, CreateRequest("GET", "health/liveness"), cancellationToken);

    public Task<ResourcesRoot> GetSpecManifestAsync(string agency) => GetSpecManifestAsync(agency, CancellationToken.None);

    public async Task<ResourcesRoot> GetSpecManifestAsync(string agency, CancellationToken cancellationToken) =>
        (await SendAsync<ResourcesRoot, object>(_httpClient, CreateRequest("GET", "v1/agencies/" + Escape(agency) + "/spec"), cancellationToken)).Result;

    public Task<SpecDto> GetSpecBodyAsync(string url, string supportedFormat) => GetSpecBodyAsync(url, supportedFormat, CancellationToken.None);

    public async Task<SpecDto> GetSpecBodyAsync(string url, string supportedFormat, CancellationToken cancellationToken) =>
        (await SendAsync<SpecDto, object>(_httpClient, CreateRequest("GET", url, null, (FormatHeader, supportedFormat)), cancellationToken)).Result;

    public async Task DownloadAsync(Stream resultStream, Uri uri, string supportedFormat, CancellationToken cancellationToken)
    {
        var (_, _, stream, response) = await SendForStreamAsync(_httpClient, CreateRequest("GET", uri.ToString(), null, (FormatHeader, supportedFormat)), cancellationToken);
        using (response)
        using (stream)
        {
            await stream.CopyToAsync(resultStream, cancellationToken);
        }
    }
}
