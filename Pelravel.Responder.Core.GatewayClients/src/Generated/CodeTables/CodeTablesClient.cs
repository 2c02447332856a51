/*
 * The generated code-tables client: one code table or a set of them for a tenant, and the
 * notifications of new tables. A failure status throws ApiException with the body.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.CodeTables
{
    public partial class CodeTablesClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ICodeTablesClient
    {
        /// <summary>
        /// Shared by every request this client sends; the constructor stores the instance it is
        /// given and does not create or dispose one.
        /// </summary>
        private readonly HttpClient _httpClient;

        public CodeTablesClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// The error-body type is object and no extra status codes are passed, unlike the device
        /// set-up call that passes 401 and 403; the wrapper then returns only the deserialized
        /// Result.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken) =>
            (await SendAsync<T, object>(_httpClient, CreateRequest(method, url, body), cancellationToken).ConfigureAwait(false)).Result;

        public virtual Task CheckLivenessAsync() => CheckLivenessAsync(CancellationToken.None);

        /// <summary>
        /// This calls the base class's SendAsync overload directly rather than the private wrapper,
        /// so the response body is never unwrapped and callers only await completion.
        /// </summary>
        public virtual Task CheckLivenessAsync(CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("GET", "health/liveness"), cancellationToken);

        public virtual Task<CodeTable> GetCodeTableAsync(string codetableId, string tenantId) => GetCodeTableAsync(codetableId, tenantId, CancellationToken.None);

        /// <summary>
        /// For ids that Escape leaves unchanged, tenantId "t1" and codetableId "units" give the
        /// relative URL "v1/tenants/t1/codetables/units".
        /// </summary>
        public virtual Task<CodeTable> GetCodeTableAsync(string codetableId, string tenantId, CancellationToken cancellationToken) =>
            SendAsync<CodeTable>("GET", "v1/tenants/" + Escape(tenantId) + "/codetables/" + Escape(codetableId), null, cancellationToken);

        public virtual Task<ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, IEnumerable<string> body) => GetCodeTablesAsync(tenantId, body, CancellationToken.None);

        /// <summary>
        /// The strings in body are sent as the POST body, and the reply is read as a collection of
        /// CodeTable, so several tables arrive in one round trip.
        /// </summary>
        public virtual Task<ICollection<CodeTable>> GetCodeTablesAsync(string tenantId, IEnumerable<string> body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<CodeTable>>("POST", "v1/tenants/" + Escape(tenantId) + "/codetables", body, cancellationToken);

        public virtual Task<ICollection<string>> NotifyAllTenantsAsync() => NotifyAllTenantsAsync(CancellationToken.None);

        /// <summary>
        /// Unlike NotifyTenantAsync, the path holds no tenant segment and the request has no body.
        /// </summary>
        public virtual Task<ICollection<string>> NotifyAllTenantsAsync(CancellationToken cancellationToken) =>
            SendAsync<ICollection<string>>("POST", "v1/notify", null, cancellationToken);

        public virtual Task<ICollection<string>> NotifyTenantAsync(string tenantId) => NotifyTenantAsync(tenantId, CancellationToken.None);

        /// <summary>
        /// Same POST as the all-tenants call, but scoped by the escaped tenantId in the path.
        /// </summary>
        public virtual Task<ICollection<string>> NotifyTenantAsync(string tenantId, CancellationToken cancellationToken) =>
            SendAsync<ICollection<string>>("POST", "v1/tenants/" + Escape(tenantId) + "/notify", null, cancellationToken);
    }
}
