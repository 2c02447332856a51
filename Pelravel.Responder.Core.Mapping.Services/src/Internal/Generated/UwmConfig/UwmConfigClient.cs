/*
 * Generated-style client of the agency's map configuration service. Each operation sends a GET for
 * the signed-in user's basemaps or layers through the HTTP client the host registers (its base
 * address comes from the UwmConfig settings), reads a 200 reply as JSON into the models, and turns
 * any other status or an unreadable body into an ApiException. The models live in this assembly,
 * beside the public mapping interfaces that hand them out.
 */
#nullable disable
namespace Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig
{
    using System = global::System;

    public partial interface IUwmConfigClient
    {
        /// <summary>The basemaps configured for the signed-in user.</summary>
        System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<BasemapDto>>> BasemapsController_getByUserAsync(System.Threading.CancellationToken cancellationToken);

        /// <summary>The map layers configured for the signed-in user.</summary>
        System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<LayerDto>>> LayersController_getByUserAsync(System.Threading.CancellationToken cancellationToken);
    }

    public partial class UwmConfigClient : IUwmConfigClient
    {
        /// <summary>
        /// Shared by every client instance and built once on first use; the true argument makes
        /// that first build thread-safe. The settings are defaults, so the attributes on the models
        /// drive the mapping.
        /// </summary>
        private static readonly System.Lazy<global::Newtonsoft.Json.JsonSerializerSettings> _settings = new System.Lazy<global::Newtonsoft.Json.JsonSerializerSettings>(() => new global::Newtonsoft.Json.JsonSerializerSettings(), true);

        private readonly System.Net.Http.HttpClient _httpClient;

        public UwmConfigClient(System.Net.Http.HttpClient httpClient)
        {
            // Supplied by the host; the relative paths below resolve against its BaseAddress.
            _httpClient = httpClient;
        }

        protected global::Newtonsoft.Json.JsonSerializerSettings JsonSerializerSettings { get { return _settings.Value; } }

        public virtual System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<BasemapDto>>> BasemapsController_getByUserAsync(System.Threading.CancellationToken cancellationToken)
        {
            return GetAsync<System.Collections.Generic.ICollection<BasemapDto>>("basemaps/user", cancellationToken);
        }

        public virtual System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<LayerDto>>> LayersController_getByUserAsync(System.Threading.CancellationToken cancellationToken)
        {
            return GetAsync<System.Collections.Generic.ICollection<LayerDto>>("layers/user", cancellationToken);
        }

        /// <summary>
        /// Shared by both operations: it sends a JSON GET, collects the headers, and returns the
        /// status, headers and parsed body, throwing ApiException for any other outcome.
        /// </summary>
        private async System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<T>> GetAsync<T>(string path, System.Threading.CancellationToken cancellationToken)
        {
            using (var request_ = new System.Net.Http.HttpRequestMessage())
            {
                request_.Method = new System.Net.Http.HttpMethod("GET");
                request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                // RelativeOrAbsolute lets a relative path such as basemaps/user through, and
                // HttpClient combines it with its BaseAddress.
                request_.RequestUri = new System.Uri(path, System.UriKind.RelativeOrAbsolute);

                // ResponseHeadersRead returns as soon as the headers arrive, and the body is read
                // below; disposing the response releases it.
                using (var response_ = await _httpClient.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
                {
                    // Response and content headers share one dictionary, and a content header with
                    // the same name as a response header replaces it.
                    var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                    foreach (var item_ in response_.Headers)
                        headers_[item_.Key] = item_.Value;
                    foreach (var item_ in response_.Content.Headers)
                        headers_[item_.Key] = item_.Value;

                    var status_ = (int)response_.StatusCode;
                    // Read before the status check so that the ApiException for an unexpected
                    // status carries the body.
                    var responseText_ = await response_.Content.ReadAsStringAsync(cancellationToken).ConfigureAwait(false);
                    // Only 200 counts as success; any other code, including other 2xx codes such
                    // as 204, throws.
                    if (status_ != 200)
                    {
                        throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                    }

                    T result_;
                    try
                    {
                        // Newtonsoft JSON errors are wrapped together with the status, body and
                        // headers; other exception types pass through unchanged.
                        result_ = global::Newtonsoft.Json.JsonConvert.DeserializeObject<T>(responseText_, JsonSerializerSettings);
                    }
                    catch (global::Newtonsoft.Json.JsonException exception_)
                    {
                        throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Could not deserialize the response body string as " + typeof(T).FullName + ".", status_, responseText_, headers_, exception_);
                    }

                    // A body of JSON null yields a null result and is rejected here, so callers
                    // get a non-null value or an exception.
                    if (result_ == null)
                    {
                        throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, responseText_, headers_, null);
                    }

                    return new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<T>(status_, headers_, result_);
                }
            }
        }
    }
}
