/*
 * The generated search client: submitting a query, reading it back and reading the responses it
 * gathered. A rejected query (400) carries an ErrorResponse; other failures throw ApiException with
 * the body.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Search
{
    public partial class SearchClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ISearchClient
    {
        private readonly HttpClient _httpClient;

        public SearchClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Every endpoint goes through this helper, so the error mapping for status 400 applies to
        /// all of them. The awaited wrapper's Result is unwrapped, so callers receive only the
        /// model.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken) =>
            (await SendAsync<T, ErrorResponse>(_httpClient, CreateRequest(method, url, body), cancellationToken, 400).ConfigureAwait(false)).Result;

        /// <summary>
        /// Overloads without a token pass CancellationToken.None, so these calls cannot be
        /// cancelled by the caller.
        /// </summary>
        public virtual Task<QueryV2> PostV2QueryAsync(QueryV2Body body) => PostV2QueryAsync(body, CancellationToken.None);

        /// <summary>
        /// Only this POST sends a body; the GET calls pass null.
        /// </summary>
        public virtual Task<QueryV2> PostV2QueryAsync(QueryV2Body body, CancellationToken cancellationToken) =>
            SendAsync<QueryV2>("POST", "v2/query", body, cancellationToken);

        public virtual Task<QueryV2> RetrieveV2QueryByIdAsync(string id) => RetrieveV2QueryByIdAsync(id, CancellationToken.None);

        /// <summary>
        /// The id goes through Escape on its own, while the slash before it is a literal, so it
        /// stays a path separator.
        /// </summary>
        public virtual Task<QueryV2> RetrieveV2QueryByIdAsync(string id, CancellationToken cancellationToken) =>
            SendAsync<QueryV2>("GET", "v2/query/" + Escape(id), null, cancellationToken);

        public virtual Task<SearchResponse> GetSearchResponseByIdAsync(string tenant, string user, string id) => GetSearchResponseByIdAsync(tenant, user, id, CancellationToken.None);

        /// <summary>
        /// The arguments are all strings and are placed in the order tenant, user, id, so swapping
        /// them still compiles but requests a different path.
        /// </summary>
        public virtual Task<SearchResponse> GetSearchResponseByIdAsync(string tenant, string user, string id, CancellationToken cancellationToken) =>
            SendAsync<SearchResponse>("GET", "v2/tenants/" + Escape(tenant) + "/users/" + Escape(user) + "/responses/" + Escape(id), null, cancellationToken);
    }
}
