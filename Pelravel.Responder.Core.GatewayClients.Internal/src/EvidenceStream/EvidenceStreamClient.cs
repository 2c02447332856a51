/*
 * Uploads evidence media in chunks to the links the gateway provides and downloads evidence
 * content, all over one shared HttpClient. UploadAsync walks the chunk links in order and sends
 * one request per chunk. Each request body is a TruncatingStreamSource that seeks the shared
 * source stream to the chunk's start, streams the chunk's length and reports progress to the
 * monitor. A per-chunk cancellation source gives each request a 100-second deadline, which the
 * body pushes forward after every buffer it writes. Failed status codes become ApiException
 * through ThrowIfNotSuccess, and both transfers log start, success or failure inside an
 * evidence-media scope before rethrowing.
 */
using Pelravel.Responder.Core.GatewayClients.EvidenceStream;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Core.GatewayClients.Internal.EvidenceStream.Logging;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.GatewayClients.Internal.EvidenceStream;

public class EvidenceStreamClient : IEvidenceStreamClient
{
    private readonly Microsoft.Extensions.Logging.ILogger<EvidenceStreamClient> _logger;
    private readonly HttpClient _httpClient;

    /// <summary>
    /// Infinite, so the HttpClient's own timeout never ends a long upload; the per-chunk token in
    /// UploadChunkAsync limits the time instead.
    /// </summary>
    private static readonly TimeSpan s_uploadTimeout = Timeout.InfiniteTimeSpan;

    public EvidenceStreamClient(Microsoft.Extensions.Logging.ILogger<EvidenceStreamClient> logger, HttpClient httpClient)
    {
        _logger = logger;
        _httpClient = httpClient;
    }

    public async Task UploadAsync(
        Stream sourceStream,
        IReadOnlyCollection<ChunkLink> chunkLinks,
        IEvidenceStreamUploadMonitor monitor,
        CancellationToken cancellationToken)
    {
        using (_logger.NewScope(s => s.SendItemOperation(ItemType.EvidenceMedia)))
        {
            _logger.LogStartOperation("Uploading {chunkCount} evidence content chunks", chunkLinks.Count);
            try
            {
                _httpClient.Timeout = s_uploadTimeout;
                // Chunks are sent one after another because every chunk reads from the same source
                // stream. An empty collection logs start and success and sends nothing.
                foreach (ChunkLink chunkLink in chunkLinks)
                {
                    using (_logger.NewScope(s => s.ChunkLink(chunkLink)))
                    {
                        await UploadChunkAsync(sourceStream, chunkLink, monitor, cancellationToken);
                    }
                }
                _logger.LogEndOperationSuccess("Successfully uploaded evidence content chunks");
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Failed to upload evidence content chunks");
                throw;
            }
        }
    }

    private async Task UploadChunkAsync(
        Stream sourceStream,
        ChunkLink chunkLink,
        IEvidenceStreamUploadMonitor monitor,
        CancellationToken cancellationToken)
    {
        using CancellationTokenSource cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(
            cancellationToken);
        // The linked source exists before the request is built, so the body can hold it and extend
        // its deadline while writing. It fires when the caller's token fires or when no progress
        // is made for 100 seconds.
        using (HttpRequestMessage request = GetChunkRequest(
                   sourceStream,
                   chunkLink,
                   monitor,
                   cancellationTokenSource))
        {
            // Starts the 100-second clock before sending. TruncatingStreamSource restarts it after
            // each buffer, so a chunk written in three buffers may take longer than 100 seconds in
            // total, as long as no single gap reaches that.
            cancellationTokenSource.CancelAfter(TimeSpan.FromSeconds(100));
            using (HttpResponseMessage response = await _httpClient.SendAsync(request, cancellationTokenSource.Token))
            {
                ThrowIfNotSuccess(response, $"Error uploading evidence chunk {chunkLink.ChunkNumber}");
                // Uses the caller's token rather than the linked one, so the completion notice is
                // not bound to the per-chunk timer.
                await monitor.ChunkUploadCompleteAsync(chunkLink, cancellationToken);
            }
        }
    }

    private HttpRequestMessage GetChunkRequest(
        Stream sourceStream,
        ChunkLink chunkLink,
        IEvidenceStreamUploadMonitor monitor,
        CancellationTokenSource cancellationTokenSource)
    {
        return new HttpRequestMessage(GetHttpMethod(chunkLink.Method), chunkLink.Url)
        {
            Content = GetChunkContent(sourceStream, chunkLink, monitor, cancellationTokenSource),
        };
    }

    /// <summary>
    /// An enum value outside the five listed throws ArgumentException while the request is built,
    /// and UploadAsync then logs it as a failure and rethrows.
    /// </summary>
    private static HttpMethod GetHttpMethod(ChunkHttpMethod method) => method switch
    {
        ChunkHttpMethod.PUT => HttpMethod.Put,
        ChunkHttpMethod.POST => HttpMethod.Post,
        ChunkHttpMethod.GET => HttpMethod.Get,
        ChunkHttpMethod.PATCH => HttpMethod.Patch,
        ChunkHttpMethod.DELETE => HttpMethod.Delete,
        _ => throw new ArgumentException($"Unexpected upload http method {method}"),
    };

    private HttpContent GetChunkContent(
        Stream sourceStream,
        ChunkLink chunkLink,
        IEvidenceStreamUploadMonitor monitor,
        CancellationTokenSource cancellationTokenSource)
    {
        HttpContent content = new TruncatingStreamSource(
            sourceStream,
            chunkLink.Start,
            chunkLink.Length,
            (chunkByteCount) => monitor.ChunkBytesSent(chunkLink, chunkByteCount),
            cancellationTokenSource);
        // Chunk headers go on the content headers. The result of TryAddWithoutValidation is
        // ignored, so a header that cannot be added there is skipped without error.
        chunkLink.Headers.ForEach(h => content.Headers.TryAddWithoutValidation(h.Key, h.Value));
        return content;
    }

    public async Task DownloadAsync(Stream resultStream, Uri evidenceUri, CancellationToken cancellationToken)
    {
        using (_logger.NewScope(s => s.SendItemOperation(ItemType.EvidenceMedia)))
        {
            _logger.LogStartOperation("Downloading evidence content");
            try
            {
                // GetAsync uses the default completion option here, so the whole body is read into
                // the response before it is copied to resultStream.
                using (HttpResponseMessage response = await _httpClient.GetAsync(evidenceUri, cancellationToken))
                {
                    ThrowIfNotSuccess(response, "Error downloading evidence content");
                    using (HttpContent content = response.Content)
                    {
                        await content.CopyToAsync(resultStream, cancellationToken);
                    }
                }
                _logger.LogEndOperationSuccess("Successfully downloaded evidence content");
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Failed to download evidence content");
                throw;
            }
        }
    }

    /// <summary>
    /// Puts the status code, reason phrase and a copy of the response headers into the
    /// ApiException; a success status returns without touching the response.
    /// </summary>
    private void ThrowIfNotSuccess(HttpResponseMessage response, string message)
    {
        if (!response.IsSuccessStatusCode)
        {
            var headers = response.Headers.ToDictionary(h => h.Key, h => h.Value);
            throw new ApiException(message, (int)response.StatusCode, response.ReasonPhrase, headers, null);
        }
    }

    /// <summary>
    /// Returns true only for an http or https URI whose GET answers with a success status. Reading
    /// only the headers avoids loading the body, and any exception, cancellation included, yields
    /// false instead of propagating.
    /// </summary>
    public async Task<bool> IsUriValid(Uri? evidenceUri, CancellationToken cancellationToken)
    {
        bool isValid = false;
        if (evidenceUri != null &&
            (evidenceUri.Scheme == Uri.UriSchemeHttp || evidenceUri.Scheme == Uri.UriSchemeHttps))
        {
            try
            {
                using HttpResponseMessage response = await _httpClient.GetAsync(
                    evidenceUri, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
                isValid = response.IsSuccessStatusCode;
            }
            catch
            {
                isValid = false;
            }
        }
        return isValid;
    }
}
