/*
 * The rest of the generated CAD client: its constructor and the operations that the other pieces
 * don't hold. Each sends the Customer-ID and sessionId headers where the operation takes them and
 * reads the reply like the other pieces: 400, 403 and 500 carry an ApiError, other failures an
 * ApiException with the body text, and 304 answers a matching If-None-Match.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    public partial class CadClient
    {
        /// <summary>
        /// Maps each CAD gateway operation onto one HTTP call. A public method picks the verb and
        /// builds a relative path from fixed segments and escaped arguments, then passes an
        /// optional body to the private SendAsync&lt;T&gt;. SendAsync&lt;T&gt; turns three optional
        /// header values into a request and hands it to the generic SendAsync&lt;T, ApiError&gt;,
        /// together with the shared HttpClient and the static status list. Most operations come as
        /// a pair, in which the overload without a token passes CancellationToken.None to the
        /// virtual overload that does the work. The client keeps nothing between calls beyond the
        /// HttpClient given at construction.
        /// </summary>
        private static readonly int[] s_errorResultStatuses = { 400, 403, 500 };

        /// <summary>
        /// The one HttpClient that every operation sends through; being readonly, it is never
        /// replaced after construction.
        /// </summary>
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Stores the given HttpClient as it is, with no null check and no setup of its own, so the
        /// constructor adds no configuration to that instance.
        /// </summary>
        public CadClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Every operation funnels through here. Each header tuple pairs a fixed header name with
        /// the caller's value, and an operation that does not take a header passes null for it. For
        /// example, GetUnitAsync supplies all three values, BookOnAsync supplies only Customer-ID
        /// and GetProvisioningAsync supplies none. The static status array is passed on each call
        /// rather than rebuilt, so all operations share one error mapping.
        /// </summary>
        private Task<SwaggerResponse<T>> SendAsync<T>(string method, string url, object? body, string? customer_ID, string? sessionId, string? if_None_Match, CancellationToken cancellationToken) =>
            SendAsync<T, ApiError>(_httpClient, CreateRequest(method, url, body, ("Customer-ID", customer_ID), ("sessionId", sessionId), ("If-None-Match", if_None_Match)), cancellationToken, s_errorResultStatuses);

        /// <summary>
        /// Builds the path for operations on one dispatch of an incident. incidentId and dispatchId
        /// each go through Escape, but operation is appended as given, which works because callers
        /// pass only fixed literals such as "summary" or "units". With ids "42" and "7" that Escape
        /// leaves alone and the operation "address", the result is
        /// "v1/incidents/42/dispatches/7/address".
        /// </summary>
        private string DispatchUrl(string incidentId, string dispatchId, string operation) =>
            "v1/incidents/" + Escape(incidentId) + "/dispatches/" + Escape(dispatchId) + "/" + operation;

        /// <summary>
        /// This and the other overloads without a token call the virtual overload that takes one. A
        /// subclass that overrides the token-taking overload therefore also changes what the
        /// pass-through version does, and CancellationToken.None means the request cannot be
        /// cancelled from this call.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> AddSubjectAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Subject body) =>
            AddSubjectAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);

        public virtual Task<SwaggerResponse<ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID, string sessionId) =>
            GetIncidentHandlesForSessionAsync(customer_ID, sessionId, CancellationToken.None);

        /// <summary>
        /// The handle sequence is handed on as the request body of the token-taking overload; it is
        /// neither copied nor checked here.
        /// </summary>
        public virtual Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(string customer_ID, string sessionId, IEnumerable<ETaggedDispatchIncidentHandle> body) =>
            GetIncidentSummariesByHandlesAsync(customer_ID, sessionId, body, CancellationToken.None);

        /// <summary>
        /// sessionId is escaped into the path while the sessionId header is passed as null, so only
        /// Customer-ID goes out as a header. The method awaits because Task&lt;T&gt; is not
        /// covariant: a Task&lt;SwaggerResponse&lt;object&gt;&gt; cannot be returned as
        /// Task&lt;SwaggerResponse&gt;, but the awaited SwaggerResponse&lt;object&gt; can be
        /// returned as SwaggerResponse.
        /// </summary>
        public virtual async Task<SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId, MonitorAreas body, CancellationToken cancellationToken) =>
            await SendAsync<object>("PUT", "v1/sessions/" + Escape(sessionId) + "/monitorAreas", body, customer_ID, null, null, cancellationToken).ConfigureAwait(false);

        /// <summary>
        /// One of three operations here that forward an If-None-Match value, alongside GetUnitAsync
        /// and GetUnitSummaryAsync; every other operation passes null for it.
        /// </summary>
        public virtual Task<SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId, CancellationToken cancellationToken) =>
            SendAsync<IncidentSummary>("GET", DispatchUrl(incidentId, dispatchId, "summary"), null, customer_ID, sessionId, if_None_Match, cancellationToken);

        /// <summary>
        /// Sends no headers at all, because Customer-ID, sessionId and If-None-Match are all null.
        /// </summary>
        public virtual Task<SwaggerResponse<CADProvisioning>> GetProvisioningAsync(CancellationToken cancellationToken) =>
            SendAsync<CADProvisioning>("GET", "v1/provisioning", null, null, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async() => GetProvisioningV2Async(CancellationToken.None);

        /// <summary>
        /// Same shape as GetProvisioningAsync, but against the v2 path and with the
        /// CADProvisioningV2 reply type.
        /// </summary>
        public virtual Task<SwaggerResponse<CADProvisioningV2>> GetProvisioningV2Async(CancellationToken cancellationToken) =>
            SendAsync<CADProvisioningV2>("GET", "v2/provisioning", null, null, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<ActivePlans>> GetActivePlansAsync() => GetActivePlansAsync(CancellationToken.None);

        /// <summary>
        /// A bare GET with no headers, no body and no arguments beyond the token.
        /// </summary>
        public virtual Task<SwaggerResponse<ActivePlans>> GetActivePlansAsync(CancellationToken cancellationToken) =>
            SendAsync<ActivePlans>("GET", "v1/activePlans", null, null, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency) => RemoveResourcesAsync(agency, CancellationToken.None);

        /// <summary>
        /// A DELETE with no body and no headers; agency is the only input and is escaped into the
        /// path.
        /// </summary>
        public virtual Task<SwaggerResponse<RemoveResourcesResponse>> RemoveResourcesAsync(string agency, CancellationToken cancellationToken) =>
            SendAsync<RemoveResourcesResponse>("DELETE", "v1/agencies/" + Escape(agency) + "/resources", null, null, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> ResumeRegisterAttachmentAsync(string agencyId, string user, ResumeRegisterAttachmentRequest body) =>
            ResumeRegisterAttachmentAsync(agencyId, user, body, CancellationToken.None);

        /// <summary>
        /// agencyId and user are each escaped into their own segment, and the request object goes
        /// as the POST body; no headers are sent.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> ResumeRegisterAttachmentAsync(string agencyId, string user, ResumeRegisterAttachmentRequest body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("POST", "v1/agencies/" + Escape(agencyId) + "/users/" + Escape(user) + "/attachments", body, null, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID, string deviceId, string user) =>
            GetCurrentStatusAsync(customer_ID, deviceId, user, CancellationToken.None);

        /// <summary>
        /// deviceId and user reach the server through Url as query name-value pairs rather than as
        /// path segments; only Customer-ID is sent as a header.
        /// </summary>
        public virtual Task<SwaggerResponse<StatusResponse>> GetCurrentStatusAsync(string customer_ID, string deviceId, string user, CancellationToken cancellationToken) =>
            SendAsync<StatusResponse>("GET", Url("v1/status", ("deviceId", deviceId), ("user", user)), null, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<CombinedResponse>> GetCombinedDataAsync(string customer_ID, string deviceId, string user, int? limitRecentIncidents) =>
            GetCombinedDataAsync(customer_ID, deviceId, user, limitRecentIncidents, CancellationToken.None);

        /// <summary>
        /// limitRecentIncidents is handed to Url as an int? alongside the two strings, so how a
        /// null limit appears in the query is decided by Url.
        /// </summary>
        public virtual Task<SwaggerResponse<CombinedResponse>> GetCombinedDataAsync(string customer_ID, string deviceId, string user, int? limitRecentIncidents, CancellationToken cancellationToken) =>
            SendAsync<CombinedResponse>("GET", Url("v1/combined", ("deviceId", deviceId), ("user", user), ("limitRecentIncidents", limitRecentIncidents)), null, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse> CheckLivenessAsync() => CheckLivenessAsync(CancellationToken.None);

        /// <summary>
        /// Probes health/liveness, which sits outside the v1 and v2 prefixes, and sends no headers.
        /// It awaits for the same reason as SetMonitorAreasAsync, so that the typed reply can be
        /// returned as the non-generic SwaggerResponse.
        /// </summary>
        public virtual async Task<SwaggerResponse> CheckLivenessAsync(CancellationToken cancellationToken) =>
            await SendAsync<object>("GET", "health/liveness", null, null, null, null, cancellationToken).ConfigureAwait(false);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams body) =>
            BookOnAsync(customer_ID, body, CancellationToken.None);

        /// <summary>
        /// Posts to the sessions collection with only the Customer-ID header. The reply is an
        /// AsyncCorrelation rather than a Session.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> BookOnAsync(string customer_ID, BookOnParams body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("POST", "v1/sessions", body, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId) =>
            GetSessionAsync(customer_ID, sessionId, CancellationToken.None);

        /// <summary>
        /// Unlike the incident and unit operations, this one carries the session id in the path and
        /// leaves the sessionId header null.
        /// </summary>
        public virtual Task<SwaggerResponse<Session>> GetSessionAsync(string customer_ID, string sessionId, CancellationToken cancellationToken) =>
            SendAsync<Session>("GET", "v1/sessions/" + Escape(sessionId), null, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId, BookOffParams body) =>
            BookOffAsync(customer_ID, sessionId, body, CancellationToken.None);

        /// <summary>
        /// Follows the same rule as GetSessionAsync: sessionId is escaped into the path, not sent
        /// as a header, and the parameters object is the POST body.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> BookOffAsync(string customer_ID, string sessionId, BookOffParams body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("POST", "v1/sessions/" + Escape(sessionId) + "/bookOff", body, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID, string deviceId, string user) =>
            GetCurrentSessionAsync(customer_ID, deviceId, user, CancellationToken.None);

        /// <summary>
        /// Query-based like GetCurrentStatusAsync, but on the fixed path v1/sessions/current.
        /// </summary>
        public virtual Task<SwaggerResponse<SessionStatusAndContents>> GetCurrentSessionAsync(string customer_ID, string deviceId, string user, CancellationToken cancellationToken) =>
            SendAsync<SessionStatusAndContents>("GET", Url("v1/sessions/current", ("deviceId", deviceId), ("user", user)), null, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(string customer_ID, string sessionId) =>
            GetAllIncidentSummariesAsync(customer_ID, sessionId, CancellationToken.None);

        /// <summary>
        /// Sends both Customer-ID and the sessionId header. So do the incident and unit operations
        /// that follow, except GetMyUnitAsync.
        /// </summary>
        public virtual Task<SwaggerResponse<ICollection<ETaggedIncidentSummary>>> GetAllIncidentSummariesAsync(string customer_ID, string sessionId, CancellationToken cancellationToken) =>
            SendAsync<ICollection<ETaggedIncidentSummary>>("GET", "v1/incidents", null, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(string customer_ID, string sessionId, CreateIncidentRequest body) =>
            CreateIncidentAsync(customer_ID, sessionId, body, CancellationToken.None);

        /// <summary>
        /// The fixed segment "create" sits where an incident id would, so creating an incident is a
        /// POST to its own path rather than to v1/incidents.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> CreateIncidentAsync(string customer_ID, string sessionId, CreateIncidentRequest body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("POST", "v1/incidents/create", body, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, IncidentTypeUpdate body) =>
            UpdateIncidentTypeAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);

        /// <summary>
        /// A PUT to the dispatch's incidentType path built by DispatchUrl. The address, comment and
        /// unit operations below differ only in that segment, in the body type and, for comments
        /// and units, in using POST.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentTypeAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, IncidentTypeUpdate body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("PUT", DispatchUrl(incidentId, dispatchId, "incidentType"), body, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Address body) =>
            UpdateIncidentAddressAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> UpdateIncidentAddressAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, Address body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("PUT", DispatchUrl(incidentId, dispatchId, "address"), body, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, AddCommentParams body) =>
            AddIncidentCommentAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> AddIncidentCommentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, AddCommentParams body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("POST", DispatchUrl(incidentId, dispatchId, "comments"), body, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, BaseUnitHandle body) =>
            DispatchUnitToIncidentAsync(customer_ID, sessionId, incidentId, dispatchId, body, CancellationToken.None);

        /// <summary>
        /// The unit handle goes as the POST body on the dispatch's units path.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> DispatchUnitToIncidentAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, BaseUnitHandle body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("POST", DispatchUrl(incidentId, dispatchId, "units"), body, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID, string sessionId, string incidentId, string dispatchId) =>
            GenerateAndAssignIncidentReportNumberAsync(customer_ID, sessionId, incidentId, dispatchId, CancellationToken.None);

        /// <summary>
        /// A PUT with no body, since the path and headers carry everything the call needs. It
        /// awaits so that the typed reply can be returned as the non-generic SwaggerResponse.
        /// </summary>
        public virtual async Task<SwaggerResponse> GenerateAndAssignIncidentReportNumberAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, CancellationToken cancellationToken) =>
            await SendAsync<object>("PUT", DispatchUrl(incidentId, dispatchId, "reportNumber"), null, customer_ID, sessionId, null, cancellationToken).ConfigureAwait(false);

        public virtual Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID, string sessionId) =>
            GetAllUnitSummariesAsync(customer_ID, sessionId, CancellationToken.None);

        /// <summary>
        /// A GET on v1/units with no body, which returns every unit summary visible to the session.
        /// </summary>
        public virtual Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetAllUnitSummariesAsync(string customer_ID, string sessionId, CancellationToken cancellationToken) =>
            SendAsync<ICollection<ETaggedUnitSummary>>("GET", "v1/units", null, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(string customer_ID, string sessionId, IEnumerable<ETaggedUnitHandle> body) =>
            GetUnitSummariesByHandlesAsync(customer_ID, sessionId, body, CancellationToken.None);

        /// <summary>
        /// Shares the path v1/units with GetAllUnitSummariesAsync, so only the verb, here POST with
        /// a handle list as body, tells the two requests apart.
        /// </summary>
        public virtual Task<SwaggerResponse<ICollection<ETaggedUnitSummary>>> GetUnitSummariesByHandlesAsync(string customer_ID, string sessionId, IEnumerable<ETaggedUnitHandle> body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<ETaggedUnitSummary>>("POST", "v1/units", body, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId, string if_None_Match, string unitId) =>
            GetUnitAsync(customer_ID, sessionId, if_None_Match, unitId, CancellationToken.None);

        /// <summary>
        /// A unitId that Escape leaves as "mine" gives the same path as GetMyUnitAsync. This call
        /// still differs because it also sends sessionId and any If-None-Match value.
        /// </summary>
        public virtual Task<SwaggerResponse<Unit>> GetUnitAsync(string customer_ID, string sessionId, string if_None_Match, string unitId, CancellationToken cancellationToken) =>
            SendAsync<Unit>("GET", "v1/units/" + Escape(unitId), null, customer_ID, sessionId, if_None_Match, cancellationToken);

        public virtual Task<SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string unitId) =>
            GetUnitSummaryAsync(customer_ID, sessionId, if_None_Match, unitId, CancellationToken.None);

        public virtual Task<SwaggerResponse<UnitSummary>> GetUnitSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string unitId, CancellationToken cancellationToken) =>
            SendAsync<UnitSummary>("GET", "v1/units/" + Escape(unitId) + "/summary", null, customer_ID, sessionId, if_None_Match, cancellationToken);

        public virtual Task<SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId, string unitId, UnitStatusUpdate body) =>
            UpdateUnitStatusAsync(customer_ID, sessionId, unitId, body, CancellationToken.None);

        /// <summary>
        /// A PUT to the unit's status path, with the unitId escaped into the path and the status
        /// update as the body.
        /// </summary>
        public virtual Task<SwaggerResponse<AsyncCorrelation>> UpdateUnitStatusAsync(string customer_ID, string sessionId, string unitId, UnitStatusUpdate body, CancellationToken cancellationToken) =>
            SendAsync<AsyncCorrelation>("PUT", "v1/units/" + Escape(unitId) + "/status", body, customer_ID, sessionId, null, cancellationToken);

        public virtual Task<SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID) => GetMyUnitAsync(customer_ID, CancellationToken.None);

        /// <summary>
        /// Sends only Customer-ID, with no unit id and no sessionId header, to the fixed path
        /// v1/units/mine.
        /// </summary>
        public virtual Task<SwaggerResponse<Unit>> GetMyUnitAsync(string customer_ID, CancellationToken cancellationToken) =>
            SendAsync<Unit>("GET", "v1/units/mine", null, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId) =>
            GetResponseAsync(customer_ID, correlationId, CancellationToken.None);

        /// <summary>
        /// correlationId is escaped into the path and only Customer-ID is sent as a header.
        /// </summary>
        public virtual Task<SwaggerResponse<Response>> GetResponseAsync(string customer_ID, string correlationId, CancellationToken cancellationToken) =>
            SendAsync<Response>("GET", "v1/responses/" + Escape(correlationId), null, customer_ID, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint body) =>
            GetPremiseHazardsByLocationAsync(body, CancellationToken.None);

        /// <summary>
        /// A location search done as a POST so the MapPoint can travel in the body; no headers are
        /// sent.
        /// </summary>
        public virtual Task<SwaggerResponse<PremiseHazards>> GetPremiseHazardsByLocationAsync(MapPoint body, CancellationToken cancellationToken) =>
            SendAsync<PremiseHazards>("POST", "v1/premisehazards/locationsearch", body, null, null, null, cancellationToken);

        public virtual Task<SwaggerResponse<ICollection<PremiseHazardAttachmentDetail>>> GetPremiseHazardAttachmentsByPathsAsync(IEnumerable<string> body) =>
            GetPremiseHazardAttachmentsByPathsAsync(body, CancellationToken.None);

        /// <summary>
        /// The paths travel as the request body, so unlike the path arguments elsewhere they are
        /// not passed through Escape; no headers are sent.
        /// </summary>
        public virtual Task<SwaggerResponse<ICollection<PremiseHazardAttachmentDetail>>> GetPremiseHazardAttachmentsByPathsAsync(IEnumerable<string> body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<PremiseHazardAttachmentDetail>>("POST", "v1/premisehazards/attachments", body, null, null, null, cancellationToken);
    }
}
