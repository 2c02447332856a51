/*
 * The generated body camera client's own plumbing: the constructor that takes the HTTP client the
 * host registers, the base URL that the camera service sets (always ending in "/"), the response
 * hook and text reader that the generated operations call, and the send that the remaining
 * operations use. The JSON settings, the body parsing and the formatting of path values come from
 * BaseClient.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3
{
    using System = global::System;

    public partial class SyriRioG3Client
    {
        private string _baseUrl;
        private System.Net.Http.HttpClient _httpClient;

        public SyriRioG3Client(System.Net.Http.HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public string BaseUrl
        {
            get { return _baseUrl; }
            set
            {
                _baseUrl = value;
                if (!string.IsNullOrEmpty(_baseUrl) && !_baseUrl.EndsWith("/"))
                    _baseUrl += '/';
            }
        }

        partial void ProcessResponse(System.Net.Http.HttpClient client, System.Net.Http.HttpResponseMessage response);

        private static System.Threading.Tasks.Task<string> ReadAsStringAsync(System.Net.Http.HttpContent content, System.Threading.CancellationToken cancellationToken)
        {
            return content.ReadAsStringAsync(cancellationToken);
        }

        /// <summary>
        /// Sends a request for the path under the base URL, with the body as JSON where there is
        /// one. A success status gives the body read as <typeparamref name="T"/>; any other status
        /// throws an ApiException with the text of the reply.
        /// </summary>
        private System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<T>> SendAsync<T>(string method, string path, object? body, System.Threading.CancellationToken cancellationToken)
        {
            return SendAsync<T, ErrorList>(_httpClient, CreateRequest(method, _baseUrl + path, body), cancellationToken);
        }

        /// <summary>
        /// As <see cref="SendAsync{T}"/> for an operation whose success has no body to read.
        /// </summary>
        private System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> SendAsync(string method, string path, object? body, System.Threading.CancellationToken cancellationToken)
        {
            return SendAsync<ErrorList>(_httpClient, CreateRequest(method, _baseUrl + path, body), cancellationToken);
        }
    }
}
