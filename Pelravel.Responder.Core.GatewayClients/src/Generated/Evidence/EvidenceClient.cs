/*
 * The generated evidence client: the old single-request upload, the chunked upload's start,
 * completion and cancel, a file's metadata, content link, thumbnail, chain of custody and
 * description. Starting an upload whose attachment is already there (409) carries an
 * AttachmentConflictResponse; other failures throw ApiException with the body.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Evidence
{
    public partial class EvidenceClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, IEvidenceClient
    {
        private readonly HttpClient _httpClient;

        public EvidenceClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Typed calls go through this helper so that each one builds its request the same way and
        /// shares the base send that maps a 409 reply to AttachmentConflictResponse. Only the typed
        /// Result is returned to the caller. ConfigureAwait(false) keeps the continuation off the
        /// caller's synchronization context.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken) =>
            (await SendAsync<T, AttachmentConflictResponse>(_httpClient, CreateRequest(method, url, body), cancellationToken, 409).ConfigureAwait(false)).Result;

        /// <summary>
        /// Builds "v1/files/{escaped id}", adds "/operation" when one is given, and passes agency
        /// as a query pair. For example, ("a1", "contentLink", "x") gives "v1/files/" +
        /// Escape("a1") + "/contentLink" with ("agency", "x"). The operation is not escaped, so it
        /// must be a fixed path segment.
        /// </summary>
        private string FileUrl(string id, string? operation, string? agency) =>
            Url("v1/files/" + Escape(id) + (operation == null ? "" : "/" + operation), ("agency", agency));

        [System.Obsolete]
        public virtual Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, System.DateTimeOffset timestamp, byte[] body) =>
            EvidencePostAsync(attachment_ID, content_Type, content_Length, filename, timestamp, body, CancellationToken.None);

        [System.Obsolete]
        public virtual async Task<string> EvidencePostAsync(string attachment_ID, string content_Type, long content_Length, string filename, System.DateTimeOffset timestamp, byte[] body, CancellationToken cancellationToken)
        {
            // The upload's identity, name and time travel as request headers rather than in a
            // body. The timestamp uses the "o" round-trip format so that its offset is kept.
            var request = CreateRequest("POST", "v1/evidence", null, ("Attachment-ID", attachment_ID), ("filename", filename), ("timestamp", timestamp.ToString("o")));
            // The raw bytes are sent as they are, with no serialization, unlike the typed calls.
            request.Content = new ByteArrayContent(body);
            // TryAddWithoutValidation takes the caller's content type string as given, without
            // parsing it.
            request.Content.Headers.TryAddWithoutValidation("Content-Type", content_Type);
            // The length comes from the caller's content_Length, not from body.Length.
            request.Content.Headers.ContentLength = content_Length;
            // This call builds its request by hand because of the custom headers and content, but
            // it keeps the same 409 handling as the typed helper.
            return (await SendAsync<string, AttachmentConflictResponse>(_httpClient, request, cancellationToken, 409).ConfigureAwait(false)).Result;
        }

        public virtual Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto body) => InitiateFileUploadAsync(body, CancellationToken.None);

        /// <summary>
        /// Starts the chunked upload; it goes through the 409-aware helper.
        /// </summary>
        public virtual Task<InitialFileUploadResponse> InitiateFileUploadAsync(FileDataDto body, CancellationToken cancellationToken) =>
            SendAsync<InitialFileUploadResponse>("POST", "v1/files", body, cancellationToken);

        public virtual Task CompleteFileUploadAsync(string id, FileCompleteDto body) => CompleteFileUploadAsync(id, body, CancellationToken.None);

        /// <summary>
        /// Completion sends through the base send without a conflict type, so no
        /// AttachmentConflictResponse is mapped here. The object result is discarded.
        /// </summary>
        public virtual Task CompleteFileUploadAsync(string id, FileCompleteDto body, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("POST", FileUrl(id, "complete", null), body), cancellationToken);

        public virtual Task CancelFileUploadAsync(string id) => CancelFileUploadAsync(id, CancellationToken.None);

        /// <summary>
        /// Cancelling is a DELETE on the file's base URL with no operation segment, no agency and
        /// no body.
        /// </summary>
        public virtual Task CancelFileUploadAsync(string id, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("DELETE", FileUrl(id, null, null)), cancellationToken);

        /// <summary>
        /// The shorter overloads pass null! as the agency, so the same agency-taking overload
        /// serves every case. The null reaches Url as the agency value.
        /// </summary>
        public virtual Task<EvidenceFileDto> FetchFileMetadataAsync(string id) => FetchFileMetadataAsync(id, null!, CancellationToken.None);

        public virtual Task<EvidenceFileDto> FetchFileMetadataAsync(string id, CancellationToken cancellationToken) => FetchFileMetadataAsync(id, null!, cancellationToken);

        public virtual Task<EvidenceFileDto> FetchFileMetadataAsync(string id, string agency) => FetchFileMetadataAsync(id, agency, CancellationToken.None);

        public virtual Task<EvidenceFileDto> FetchFileMetadataAsync(string id, string agency, CancellationToken cancellationToken) =>
            SendAsync<EvidenceFileDto>("GET", FileUrl(id, null, agency), null, cancellationToken);

        public virtual Task<EvidenceFileDto> FetchCachedMetadataAsync(string id, string agency) => FetchCachedMetadataAsync(id, agency, CancellationToken.None);

        /// <summary>
        /// This differs from FetchFileMetadataAsync only in the "cachedMetadata" segment.
        /// </summary>
        public virtual Task<EvidenceFileDto> FetchCachedMetadataAsync(string id, string agency, CancellationToken cancellationToken) =>
            SendAsync<EvidenceFileDto>("GET", FileUrl(id, "cachedMetadata", agency), null, cancellationToken);

        public virtual Task<ContentLinkDto> FetchFileContentLinkAsync(string id) => FetchFileContentLinkAsync(id, null!, CancellationToken.None);

        public virtual Task<ContentLinkDto> FetchFileContentLinkAsync(string id, CancellationToken cancellationToken) => FetchFileContentLinkAsync(id, null!, cancellationToken);

        public virtual Task<ContentLinkDto> FetchFileContentLinkAsync(string id, string agency) => FetchFileContentLinkAsync(id, agency, CancellationToken.None);

        public virtual Task<ContentLinkDto> FetchFileContentLinkAsync(string id, string agency, CancellationToken cancellationToken) =>
            SendAsync<ContentLinkDto>("GET", FileUrl(id, "contentLink", agency), null, cancellationToken);

        public virtual Task<FileResponse> FetchFileThumbnailAsync(string id, int? maxDimension) => FetchFileThumbnailAsync(id, null!, maxDimension, CancellationToken.None);

        public virtual Task<FileResponse> FetchFileThumbnailAsync(string id, int? maxDimension, CancellationToken cancellationToken) => FetchFileThumbnailAsync(id, null!, maxDimension, cancellationToken);

        public virtual Task<FileResponse> FetchFileThumbnailAsync(string id, string agency, int? maxDimension) => FetchFileThumbnailAsync(id, agency, maxDimension, CancellationToken.None);

        /// <summary>
        /// The URL is built by hand here because maxDimension joins agency as a second query pair.
        /// </summary>
        public virtual async Task<FileResponse> FetchFileThumbnailAsync(string id, string agency, int? maxDimension, CancellationToken cancellationToken)
        {
            var url = Url("v1/files/" + Escape(id) + "/thumbnail", ("agency", agency), ("maxDimension", maxDimension));
            // The reply is read as a stream rather than deserialized, and the response object
            // comes back with it so that it stays open while the stream is read.
            var (status, headers, stream, response) = await SendForStreamAsync(_httpClient, CreateRequest("GET", url), cancellationToken).ConfigureAwait(false);
            // Ownership of the stream and the response passes to FileResponse. The caller must
            // dispose it to release both, and IsPartial reports a 206 reply.
            return new FileResponse(status, headers, stream, response);
        }

        public virtual Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id) => GetChainOfCustodyStatusAsync(id, null!, CancellationToken.None);

        public virtual Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, CancellationToken cancellationToken) => GetChainOfCustodyStatusAsync(id, null!, cancellationToken);

        public virtual Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, string agency) => GetChainOfCustodyStatusAsync(id, agency, CancellationToken.None);

        /// <summary>
        /// Chain of custody is read through the same agency-aware file URL as metadata and content
        /// links.
        /// </summary>
        public virtual Task<ChainOfCustodyStatus> GetChainOfCustodyStatusAsync(string id, string agency, CancellationToken cancellationToken) =>
            SendAsync<ChainOfCustodyStatus>("GET", FileUrl(id, "chainOfCustody", agency), null, cancellationToken);

        public virtual Task SetEvidenceFileDescriptionAsync(string id, DescriptionDto body) => SetEvidenceFileDescriptionAsync(id, body, CancellationToken.None);

        /// <summary>
        /// The description is written with PUT through the base send, without agency or conflict
        /// mapping. GetEvidenceFileDescriptionAsync reads it back from the same URL.
        /// </summary>
        public virtual Task SetEvidenceFileDescriptionAsync(string id, DescriptionDto body, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("PUT", FileUrl(id, "description", null), body), cancellationToken);

        public virtual Task<DescriptionDto> GetEvidenceFileDescriptionAsync(string id) => GetEvidenceFileDescriptionAsync(id, CancellationToken.None);

        public virtual Task<DescriptionDto> GetEvidenceFileDescriptionAsync(string id, CancellationToken cancellationToken) =>
            SendAsync<DescriptionDto>("GET", FileUrl(id, "description", null), null, cancellationToken);
    }
}
