/*
 * The generated login client: sign-in in both reply shapes, CAD permissions, state query sign-in
 * and its status, and sign-out. A refusal (401, 403) carries a LoginErrorResponse (a
 * V2LoginErrorResponse for the v2 sign-in); other failures throw ApiException with the body.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Login
{
    public partial class LoginClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ILoginClient
    {
        /// <summary>
        /// Passed with every request in this class, so 401 and 403 are the statuses handed to the
        /// base send as error replies. Being static, one array serves all instances, and changing
        /// its elements would change every later call.
        /// </summary>
        private static readonly int[] s_errorResultStatuses = { 401, 403 };

        private readonly HttpClient _httpClient;

        public LoginClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Helper used by the CAD permissions, v1 sign-in and state query calls: it fixes
        /// LoginErrorResponse as the error type, awaits the base wrapper and returns only its
        /// Result.
        /// </summary>
        private async Task<T> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken) =>
            (await SendAsync<T, LoginErrorResponse>(_httpClient, CreateRequest(method, url, body), cancellationToken, s_errorResultStatuses).ConfigureAwait(false)).Result;

        /// <summary>
        /// The overloads without a token pass CancellationToken.None, so those calls cannot be
        /// cancelled.
        /// </summary>
        public virtual Task<CADPermissions> CadPermissionRequestAsync(CadPermissionsRequest body) => CadPermissionRequestAsync(body, CancellationToken.None);

        public virtual Task<CADPermissions> CadPermissionRequestAsync(CadPermissionsRequest body, CancellationToken cancellationToken) =>
            SendAsync<CADPermissions>("POST", "v1/login/cadPermissions", body, cancellationToken);

        public virtual Task<LoginResponse> LoginAsync(LoginRequest body) => LoginAsync(body, CancellationToken.None);

        public virtual Task<LoginResponse> LoginAsync(LoginRequest body, CancellationToken cancellationToken) =>
            SendAsync<LoginResponse>("POST", "v1/login", body, cancellationToken);

        public virtual Task<LoginV2Response> LoginV2Async(LoginRequest body) => LoginV2Async(body, CancellationToken.None);

        /// <summary>
        /// Calls the base directly instead of the helper because its refusal body is
        /// V2LoginErrorResponse; the statuses and the Result unwrapping are the same.
        /// </summary>
        public virtual async Task<LoginV2Response> LoginV2Async(LoginRequest body, CancellationToken cancellationToken) =>
            (await SendAsync<LoginV2Response, V2LoginErrorResponse>(_httpClient, CreateRequest("POST", "v2/login", body), cancellationToken, s_errorResultStatuses).ConfigureAwait(false)).Result;

        public virtual Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body) => StateQueryLoginAsync(body, CancellationToken.None);

        public virtual Task<StateQueryLoginResponse> StateQueryLoginAsync(StateQueryLoginRequest body, CancellationToken cancellationToken) =>
            SendAsync<StateQueryLoginResponse>("POST", "v1/stateQuery/login", body, cancellationToken);

        public virtual Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId) => StateQueryLoginStatusAsync(deviceId, CancellationToken.None);

        /// <summary>
        /// The deviceId goes through Escape before it becomes the last path segment of the status
        /// URL.
        /// </summary>
        public virtual Task<StateQueryLoginStatus> StateQueryLoginStatusAsync(string deviceId, CancellationToken cancellationToken) =>
            SendAsync<StateQueryLoginStatus>("GET", "v1/stateQuery/login/" + Escape(deviceId), null, cancellationToken);

        public virtual Task LogoutAsync(LogoutRequest body) => LogoutAsync(body, CancellationToken.None);

        /// <summary>
        /// Unlike the other calls, this one takes a single type argument, LoginErrorResponse, and
        /// returns the base task as a plain Task, so sign-out gives the caller no reply data.
        /// </summary>
        public virtual Task LogoutAsync(LogoutRequest body, CancellationToken cancellationToken) =>
            SendAsync<LoginErrorResponse>(_httpClient, CreateRequest("POST", "v1/logout", body), cancellationToken, s_errorResultStatuses);
    }
}
