/*
 * The generated serial-numbers client: a short device id and the serial-number batches of a
 * device. A failure status throws ApiException with the body.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.SerialNumbers
{
    public partial class SerialNumbersClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ISerialNumbersClient
    {
        private readonly HttpClient _httpClient;

        public SerialNumbersClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Builds the request from the method, relative path and optional body, awaits the base
        /// send on the stored client, and returns only the Result of what comes back;
        /// ConfigureAwait(false) lets the continuation run without returning to the caller's
        /// synchronization context.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken) =>
            (await SendAsync<T, object>(_httpClient, CreateRequest(method, url, body), cancellationToken).ConfigureAwait(false)).Result;

        /// <summary>
        /// Passes CancellationToken.None, so a call through this overload cannot be cancelled.
        /// </summary>
        public virtual Task LivenessGetAsync() => LivenessGetAsync(CancellationToken.None);

        /// <summary>
        /// Uses the base send directly with a body-less request; whatever it reads is dropped,
        /// because the caller gets only a plain Task.
        /// </summary>
        public virtual Task LivenessGetAsync(CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("GET", "health/liveness"), cancellationToken);

        public virtual Task<ShortDeviceIdResponse> GenerateShortDeviceIdAsync() => GenerateShortDeviceIdAsync(CancellationToken.None);

        /// <summary>
        /// Passes a null body, so the POST is built without a payload.
        /// </summary>
        public virtual Task<ShortDeviceIdResponse> GenerateShortDeviceIdAsync(CancellationToken cancellationToken) =>
            SendAsync<ShortDeviceIdResponse>("POST", "v1/shortDeviceId", null, cancellationToken);

        public virtual Task<SerialNumbersResponse> RequestSerialNumbersAsync(SerialNumbersRequest body) => RequestSerialNumbersAsync(body, CancellationToken.None);

        /// <summary>
        /// The request object is handed to the request builder as the POST body.
        /// </summary>
        public virtual Task<SerialNumbersResponse> RequestSerialNumbersAsync(SerialNumbersRequest body, CancellationToken cancellationToken) =>
            SendAsync<SerialNumbersResponse>("POST", "v1/serialNumbers", body, cancellationToken);
    }
}
