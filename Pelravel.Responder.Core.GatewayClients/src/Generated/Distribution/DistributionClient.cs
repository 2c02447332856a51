/*
 * The generated distribution client: the catalogue items and changes made available to a device,
 * subscriber registration and the evidence files distributed to it. A failure status throws
 * ApiException with the body.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Distribution
{
    public partial class DistributionClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, IDistributionClient
    {
        private readonly HttpClient _httpClient;

        public DistributionClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Wraps the base SendAsync with object as the error-body type and no extra status codes,
        /// so only the deserialized Result reaches callers; the calls with no result to read use
        /// the base overload instead.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken) =>
            (await SendAsync<T, object>(_httpClient, CreateRequest(method, url, body), cancellationToken).ConfigureAwait(false)).Result;

        public virtual Task CheckLivenessAsync() => CheckLivenessAsync(CancellationToken.None);

        /// <summary>
        /// Goes to the base SendAsync directly, so the returned Task only signals completion and no
        /// body is handed back.
        /// </summary>
        public virtual Task CheckLivenessAsync(CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("GET", "health/liveness"), cancellationToken);

        public virtual Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId) => GetItemsAsync(deviceId, CancellationToken.None);

        /// <summary>
        /// Url turns each name and value tuple into a query parameter on the relative path, here
        /// deviceId.
        /// </summary>
        public virtual Task<CatalogueSearchItemResponse> GetItemsAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync<CatalogueSearchItemResponse>("GET", Url("v1/catalogue/items", ("deviceId", deviceId)), null, cancellationToken);

        public virtual Task<CatalogueSearchItemResponse> GetChangesAsync(string user_start_index, string tenant_start_index, string deviceId, string appInstallId) =>
            GetChangesAsync(user_start_index, tenant_start_index, deviceId, appInstallId, CancellationToken.None);

        /// <summary>
        /// The two start indexes line up with LatestUserIndex and LatestTenantIndex in
        /// CatalogueSearchItemResponse, so a caller can pass the values from one response into the
        /// next call to ask only for later changes.
        /// </summary>
        public virtual Task<CatalogueSearchItemResponse> GetChangesAsync(string user_start_index, string tenant_start_index, string deviceId, string appInstallId, CancellationToken cancellationToken) =>
            SendAsync<CatalogueSearchItemResponse>("GET", Url("v1/catalogue/changes", ("user_start_index", user_start_index), ("tenant_start_index", tenant_start_index), ("deviceId", deviceId), ("appInstallId", appInstallId)), null, cancellationToken);

        public virtual Task RegisterSubscriberAsync(string subscriber, string appInstallId, CataloguePutSubscriptionRequestBody body) =>
            RegisterSubscriberAsync(subscriber, appInstallId, body, CancellationToken.None);

        /// <summary>
        /// The subscriber is escaped into the path while appInstallId goes in the query string, and
        /// the PUT's response body is never read, so the method returns a plain Task.
        /// </summary>
        public virtual Task RegisterSubscriberAsync(string subscriber, string appInstallId, CataloguePutSubscriptionRequestBody body, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("PUT", Url("v1/catalogue/subscribers/" + Escape(subscriber), ("appInstallId", appInstallId)), body), cancellationToken);

        public virtual Task<EvidenceFilesResponse> GetEvidenceFilesAsync(string continuation_token) => GetEvidenceFilesAsync(continuation_token, CancellationToken.None);

        /// <summary>
        /// EvidenceFilesResponse carries a ContinuationToken, which a caller can pass back here to
        /// read the next page of files.
        /// </summary>
        public virtual Task<EvidenceFilesResponse> GetEvidenceFilesAsync(string continuation_token, CancellationToken cancellationToken) =>
            SendAsync<EvidenceFilesResponse>("GET", Url("v1/evidenceFiles", ("continuation_token", continuation_token)), null, cancellationToken);

        public virtual Task<EvidenceFilesResponse> GetEvidenceFileChangesAsync(string start_index, string continuation_token, string deviceId, string appInstallId) =>
            GetEvidenceFileChangesAsync(start_index, continuation_token, deviceId, appInstallId, CancellationToken.None);

        /// <summary>
        /// start_index matches LatestIndex in EvidenceFilesResponse, and continuation_token pages
        /// within one set of changes, so both can come from the previous response.
        /// </summary>
        public virtual Task<EvidenceFilesResponse> GetEvidenceFileChangesAsync(string start_index, string continuation_token, string deviceId, string appInstallId, CancellationToken cancellationToken) =>
            SendAsync<EvidenceFilesResponse>("GET", Url("v1/evidenceFiles/changes", ("start_index", start_index), ("continuation_token", continuation_token), ("deviceId", deviceId), ("appInstallId", appInstallId)), null, cancellationToken);

        public virtual Task<EvidenceFile> GetEvidenceFileAsync(System.Guid attachmentId) => GetEvidenceFileAsync(attachmentId, CancellationToken.None);

        /// <summary>
        /// The Guid is passed through Escape to form the last path segment, so it is never
        /// concatenated into the URL as raw text.
        /// </summary>
        public virtual Task<EvidenceFile> GetEvidenceFileAsync(System.Guid attachmentId, CancellationToken cancellationToken) =>
            SendAsync<EvidenceFile>("GET", "v1/evidenceFiles/" + Escape(attachmentId), null, cancellationToken);

        public virtual Task<EvidenceFile> UpsertPendingEvidenceFileAsync(PendingEvidenceFile body) => UpsertPendingEvidenceFileAsync(body, CancellationToken.None);

        /// <summary>
        /// PUT sends the PendingEvidenceFile, whose AttachmentId is marked Required.Always, and the
        /// gateway's reply is read back as an EvidenceFile.
        /// </summary>
        public virtual Task<EvidenceFile> UpsertPendingEvidenceFileAsync(PendingEvidenceFile body, CancellationToken cancellationToken) =>
            SendAsync<EvidenceFile>("PUT", "v1/evidenceFiles/pending", body, cancellationToken);
    }
}
