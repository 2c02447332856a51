/*
 * Fetches thumbnail bytes over HTTP with the current camera session token and returns null on any
 * failure. Each instance owns a single HttpClient, created once with fixed User-Agent values.
 */
using System.Net;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Base;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraThumbnailClient(
    ILogger<CameraThumbnailClient> _logger,
    ICameraTokenSource _cameraTokenSource) : BaseClient, ICameraThumbnailClient
{
    #region - Fields -

    private readonly HttpClient _httpClient = CreateHttpClient();

    #endregion
    #region - Public Methods -

    public async Task<byte[]?> GetThumbnailAsync(string url)
    {
        try
        {
            _logger.LogInformation("Fetching thumbnail from {Url}", url);
            using var request = new HttpRequestMessage(HttpMethod.Get, url);
            // The raw token is added without header validation and is skipped when there is no
            // token, so the request then goes out unauthenticated.
            if (_cameraTokenSource.HasToken)
            {
                request.Headers.TryAddWithoutValidation("Authorization", _cameraTokenSource.AuthToken);
            }

            using var response = await _httpClient.SendAsync(request);

            // A status outside the success range logs and falls through to return null. Exceptions
            // are caught and end the same way, so callers only ever see bytes or null.
            if (response.IsSuccessStatusCode)
            {
                _logger.LogInformation("Successfully fetched thumbnail from {Url}", url);
                return await response.Content.ReadAsByteArrayAsync();
            }

            _logger.LogInformation("Failed to fetch thumbnail from {Url}", url);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error occurred while fetching thumbnail");
        }

        return null;
    }

    #endregion
    #region - Factories -

    private static HttpClient CreateHttpClient()
    {
        // ClientCertificateOption.Manual means no client certificate is selected automatically.
        var httpClient = new HttpClient(new HttpClientHandler
        {
            ClientCertificateOptions = ClientCertificateOption.Manual
        });
        
        var productValue = new ProductInfoHeaderValue("CameraThumbnailClient", "1.0");
        var commentValue = new ProductInfoHeaderValue("(Windows x64)");

        httpClient.DefaultRequestHeaders.UserAgent.Add(productValue);
        httpClient.DefaultRequestHeaders.UserAgent.Add(commentValue);

        return httpClient;
    }

    #endregion
}
