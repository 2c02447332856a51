/*
 * The generated records client: sending, uploading and reading forms in their v2 and v3 shapes,
 * incident record searches, workflow updates, and the RMS person, vehicle, property and
 * organization searches. A form the server refuses to take (409) throws ApiException with its
 * conflict body, which carries the server's send response; other failures throw ApiException with
 * the body.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Records
{
    public partial class RecordsClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, IRecordsClient
    {
        /// <summary>
        /// Holds the HttpClient that every request in this class is sent through; the constructor
        /// stores it as given and does not check it for null.
        /// </summary>
        private readonly HttpClient _httpClient;

        public RecordsClient(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        /// <summary>
        /// Builds the request with CreateRequest and sends it in one step, passing object as the
        /// second type argument and no status code, unlike the two form sends, which pass 409.
        /// Headers are name and value pairs, so a call can add any number of them; for example
        /// GetFormAsync("incident", "42", "3", token) becomes a GET to "v2/forms/" +
        /// Escape("incident") + "/" + Escape("42") with the header Accept-Version: 3.
        /// </summary>
        private Task<SwaggerResponse<T>> SendAsync<T>(string method, string url, object? body, CancellationToken cancellationToken, params (string Name, object? Value)[] headers) =>
            SendAsync<T, object>(_httpClient, CreateRequest(method, url, body, headers), cancellationToken);

        /// <summary>
        /// Each overload without a token forwards with CancellationToken.None, so the caller cannot
        /// cancel that request. Because the token overload is virtual, a subclass that overrides
        /// only it also changes what this shorter overload does.
        /// </summary>
        public virtual Task<SwaggerResponse<FormSendResponse>> SendFormAsync(string x_pelravel_document_id, FormSendRequest body) => SendFormAsync(x_pelravel_document_id, body, CancellationToken.None);

        /// <summary>
        /// Calls the base SendAsync directly so it can pass 409 and FormSendResponse as the second
        /// type, which reads a refused send in the same shape as a success. The path is fixed: the
        /// document id travels only in the x-pelravel-document-id header.
        /// </summary>
        public virtual Task<SwaggerResponse<FormSendResponse>> SendFormAsync(string x_pelravel_document_id, FormSendRequest body, CancellationToken cancellationToken) =>
            SendAsync<FormSendResponse, FormSendResponse>(_httpClient, CreateRequest("POST", "v2/forms", body, ("x-pelravel-document-id", x_pelravel_document_id)), cancellationToken, 409);

        public virtual Task<SwaggerResponse<object>> UploadFormAsync(string formCategory, string x_pelravel_document_id, Form body) => UploadFormAsync(formCategory, x_pelravel_document_id, body, CancellationToken.None);

        /// <summary>
        /// Only the category varies in the path and goes through Escape, while the document id
        /// again goes in a header. The result type is object, so the caller gets no typed reply.
        /// </summary>
        public virtual Task<SwaggerResponse<object>> UploadFormAsync(string formCategory, string x_pelravel_document_id, Form body, CancellationToken cancellationToken) =>
            SendAsync<object>("PUT", "v2/forms/" + Escape(formCategory), body, cancellationToken, ("x-pelravel-document-id", x_pelravel_document_id));

        public virtual Task<SwaggerResponse<ICollection<SearchResponseItem>>> PostIncidentSearchAsync(FormCategory formCategory, SearchQuery body) => PostIncidentSearchAsync(formCategory, body, CancellationToken.None);

        /// <summary>
        /// Here the category is a FormCategory rather than the string that UploadFormAsync takes,
        /// but it passes through Escape into the same v2/forms path, with "/search" appended. The
        /// result is a collection, while the case-number lookup below returns one item of the same
        /// type.
        /// </summary>
        public virtual Task<SwaggerResponse<ICollection<SearchResponseItem>>> PostIncidentSearchAsync(FormCategory formCategory, SearchQuery body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<SearchResponseItem>>("POST", "v2/forms/" + Escape(formCategory) + "/search", body, cancellationToken);

        public virtual Task<SwaggerResponse<SearchResponseItem>> GetIncidentRecordByCaseNumberAsync(string caseNumber) => GetIncidentRecordByCaseNumberAsync(caseNumber, CancellationToken.None);

        /// <summary>
        /// The case number is escaped as a single path segment, and a GET carries no body, so null
        /// is passed.
        /// </summary>
        public virtual Task<SwaggerResponse<SearchResponseItem>> GetIncidentRecordByCaseNumberAsync(string caseNumber, CancellationToken cancellationToken) =>
            SendAsync<SearchResponseItem>("GET", "v2/incidentRecords/" + Escape(caseNumber), null, cancellationToken);

        public virtual Task<SwaggerResponse<Form>> GetFormAsync(string formCategory, string formId, string accept_Version) => GetFormAsync(formCategory, formId, accept_Version, CancellationToken.None);

        /// <summary>
        /// The Accept-Version value is sent as given and is the only header. For the v3 read, use
        /// GetFormV3Async, which returns a FormResponse instead of a bare Form.
        /// </summary>
        public virtual Task<SwaggerResponse<Form>> GetFormAsync(string formCategory, string formId, string accept_Version, CancellationToken cancellationToken) =>
            SendAsync<Form>("GET", "v2/forms/" + Escape(formCategory) + "/" + Escape(formId), null, cancellationToken, ("Accept-Version", accept_Version));

        public virtual Task<SwaggerResponse<SearchResults>> PostPersonsSearchAsync(PersonsSearchQuery body) => PostPersonsSearchAsync(body, CancellationToken.None);

        /// <summary>
        /// The four RMS searches differ only in query type and entity segment. Each one POSTs to
        /// v1/rms/{entity}/search and gets back SearchResults, which holds the matches and a total
        /// count.
        /// </summary>
        public virtual Task<SwaggerResponse<SearchResults>> PostPersonsSearchAsync(PersonsSearchQuery body, CancellationToken cancellationToken) =>
            SendAsync<SearchResults>("POST", "v1/rms/persons/search", body, cancellationToken);

        public virtual Task<SwaggerResponse<SearchResults>> PostVehiclesSearchAsync(VehiclesSearchQuery body) => PostVehiclesSearchAsync(body, CancellationToken.None);

        public virtual Task<SwaggerResponse<SearchResults>> PostVehiclesSearchAsync(VehiclesSearchQuery body, CancellationToken cancellationToken) =>
            SendAsync<SearchResults>("POST", "v1/rms/vehicles/search", body, cancellationToken);

        public virtual Task<SwaggerResponse<SearchResults>> PostPropertiesSearchAsync(PropertiesSearchQuery body) => PostPropertiesSearchAsync(body, CancellationToken.None);

        public virtual Task<SwaggerResponse<SearchResults>> PostPropertiesSearchAsync(PropertiesSearchQuery body, CancellationToken cancellationToken) =>
            SendAsync<SearchResults>("POST", "v1/rms/properties/search", body, cancellationToken);

        public virtual Task<SwaggerResponse<SearchResults>> PostOrganizationsSearchAsync(OrganizationsSearchQuery body) => PostOrganizationsSearchAsync(body, CancellationToken.None);

        public virtual Task<SwaggerResponse<SearchResults>> PostOrganizationsSearchAsync(OrganizationsSearchQuery body, CancellationToken cancellationToken) =>
            SendAsync<SearchResults>("POST", "v1/rms/organizations/search", body, cancellationToken);

        public virtual Task<SwaggerResponse<RMSResult>> GetPersonAsync(string id) => GetPersonAsync(id, CancellationToken.None);

        /// <summary>
        /// The four RMS reads by id follow one pattern: a GET to v1/rms/{entity}/{id} with the id
        /// escaped, returning a single RMSResult.
        /// </summary>
        public virtual Task<SwaggerResponse<RMSResult>> GetPersonAsync(string id, CancellationToken cancellationToken) =>
            SendAsync<RMSResult>("GET", "v1/rms/persons/" + Escape(id), null, cancellationToken);

        public virtual Task<SwaggerResponse<RMSResult>> GetVehicleAsync(string id) => GetVehicleAsync(id, CancellationToken.None);

        public virtual Task<SwaggerResponse<RMSResult>> GetVehicleAsync(string id, CancellationToken cancellationToken) =>
            SendAsync<RMSResult>("GET", "v1/rms/vehicles/" + Escape(id), null, cancellationToken);

        public virtual Task<SwaggerResponse<RMSResult>> GetPropertyAsync(string id) => GetPropertyAsync(id, CancellationToken.None);

        public virtual Task<SwaggerResponse<RMSResult>> GetPropertyAsync(string id, CancellationToken cancellationToken) =>
            SendAsync<RMSResult>("GET", "v1/rms/properties/" + Escape(id), null, cancellationToken);

        public virtual Task<SwaggerResponse<RMSResult>> GetOrganizationAsync(string id) => GetOrganizationAsync(id, CancellationToken.None);

        public virtual Task<SwaggerResponse<RMSResult>> GetOrganizationAsync(string id, CancellationToken cancellationToken) =>
            SendAsync<RMSResult>("GET", "v1/rms/organizations/" + Escape(id), null, cancellationToken);

        public virtual Task<SwaggerResponse<FormSendResponseV3>> SendFormV3Async(string formId, FormSendRequestV3 body) => SendFormV3Async(formId, body, CancellationToken.None);

        /// <summary>
        /// Unlike the v2 send, the form id goes in the path and no document-id header is sent. A
        /// 409 body is read as Conflict409ResponseBody rather than as the success type.
        /// </summary>
        public virtual Task<SwaggerResponse<FormSendResponseV3>> SendFormV3Async(string formId, FormSendRequestV3 body, CancellationToken cancellationToken) =>
            SendAsync<FormSendResponseV3, Conflict409ResponseBody>(_httpClient, CreateRequest("POST", "v3/forms/" + Escape(formId), body), cancellationToken, 409);

        public virtual Task<SwaggerResponse> HeadIncidentRecordByCaseNumberV3Async(string caseNumber, string ccRmsName) => HeadIncidentRecordByCaseNumberV3Async(caseNumber, ccRmsName, CancellationToken.None);

        /// <summary>
        /// A HEAD request with no body. The case number is escaped into the path, and ccRmsName is
        /// added as a query pair by Url, so the response has no typed content.
        /// </summary>
        public virtual Task<SwaggerResponse> HeadIncidentRecordByCaseNumberV3Async(string caseNumber, string ccRmsName, CancellationToken cancellationToken) =>
            SendAsync<object>(_httpClient, CreateRequest("HEAD", Url("v3/incidentRecords/" + Escape(caseNumber), ("ccRmsName", ccRmsName))), cancellationToken);

        public virtual Task<SwaggerResponse<WorkflowUpdateResponse>> UpdateWorkflowStateAsync(string ccRmsName, string id, WorkflowUpdateRequest body) => UpdateWorkflowStateAsync(ccRmsName, id, body, CancellationToken.None);

        /// <summary>
        /// Unlike the v2 calls, v3 names the RMS through a ccRmsName query pair added by Url. The
        /// id is escaped before "/workflow" is appended.
        /// </summary>
        public virtual Task<SwaggerResponse<WorkflowUpdateResponse>> UpdateWorkflowStateAsync(string ccRmsName, string id, WorkflowUpdateRequest body, CancellationToken cancellationToken) =>
            SendAsync<WorkflowUpdateResponse>("PUT", Url("v3/forms/" + Escape(id) + "/workflow", ("ccRmsName", ccRmsName)), body, cancellationToken);

        public virtual Task<SwaggerResponse<ICollection<SearchResponseItemV3>>> PostIncidentSearchV3Async(SearchQueryV3 body) => PostIncidentSearchV3Async(body, CancellationToken.None);

        /// <summary>
        /// The path is fixed. This is the one v3 call that carries ccRmsName inside the body, in
        /// SearchQueryV3, and not in the query string.
        /// </summary>
        public virtual Task<SwaggerResponse<ICollection<SearchResponseItemV3>>> PostIncidentSearchV3Async(SearchQueryV3 body, CancellationToken cancellationToken) =>
            SendAsync<ICollection<SearchResponseItemV3>>("POST", "v3/incidentRecords/search", body, cancellationToken);

        public virtual Task<SwaggerResponse<FormResponse>> GetFormV3Async(string ccRmsName, string id, Workflow? workflow, string accept_Version) => GetFormV3Async(ccRmsName, id, workflow, accept_Version, CancellationToken.None);

        /// <summary>
        /// Passes two query pairs to Url, ccRmsName and the nullable workflow, and sends
        /// Accept-Version as a header, as the v2 GetFormAsync does.
        /// </summary>
        public virtual Task<SwaggerResponse<FormResponse>> GetFormV3Async(string ccRmsName, string id, Workflow? workflow, string accept_Version, CancellationToken cancellationToken) =>
            SendAsync<FormResponse>("GET", Url("v3/forms/" + Escape(id), ("ccRmsName", ccRmsName), ("workflow", workflow)), null, cancellationToken, ("Accept-Version", accept_Version));
    }
}
