/*
 * Sends add, update and delete requests for a vehicle attached to a dispatch within an incident,
 * and forwards a location-based incident search to its token-taking overload. Each full method
 * checks its arguments and builds a request with Customer-ID and sessionId headers, plus a JSON
 * body where one applies. It composes a relative URL from escaped ids and sends it through the
 * _httpClient field. The response and content headers are merged into one dictionary, and the
 * status code decides the outcome: only 202 returns a result wrapping an AsyncCorrelation. Every
 * other status ends in an ApiException carrying the status, body text and headers, and the
 * overloads without a token pass CancellationToken.None.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    public partial class CadClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, Pelravel.Responder.Core.GatewayClients.Generated.Cad.ICadClient
    {
        /// <summary>Add a Vehicle</summary>
        /// <param name="customer_ID">Required for support purposes by PELRAVEL.</param>
        /// <param name="sessionId">A globally unique string, used that both CDX Adapter and CAD Cloud can use to track/trace/correlate requests</param>
        /// <param name="incidentId">CAD Cloud Incident ID</param>
        /// <param name="dispatchId">CAD Cloud Incident Dispatch ID</param>
        /// <param name="body">The Vehicle to be added</param>
        /// <returns>Successful operation - Accepted for asynchronous processing</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> AddVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, InvolvedVehicle body, System.Threading.CancellationToken cancellationToken)
        {
            // Path ids are checked before any request object exists, so a null id fails at once
            // with an ArgumentNullException naming the parameter, and nothing is sent.
            if (incidentId == null)
                throw new System.ArgumentNullException("incidentId");
            
            if (dispatchId == null)
                throw new System.ArgumentNullException("dispatchId");

            // A null body is rejected here, before it would otherwise reach
            // JsonConvert.SerializeObject further down.
            if (body == null)
                throw new System.ArgumentNullException("body");

            // disposeClient_ is set to false and never changed in this method, so the outer
            // finally leaves the _httpClient instance open for later calls instead of disposing it
            // after one request.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request message on every exit path: a normal
                // return, a thrown ApiException, or the argument checks just below. Disposing an
                // HttpRequestMessage also disposes the StringContent assigned to it.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // Unlike the path ids, customer_ID and sessionId are checked only after the
                    // request message exists. A null still throws ArgumentNullException before
                    // anything is sent, and the using block disposes the unsent request.
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    // Both values are written as request headers through ConvertToString with the
                    // invariant culture. TryAddWithoutValidation skips header format parsing and
                    // returns false rather than throwing; that return value is not checked, so a
                    // rejected value is simply left out. The sessionId null check sits on the same
                    // line.
                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));                    if (sessionId == null)
                        throw new System.ArgumentNullException("sessionId");
                    // After the sessionId header is added on this line, the body is serialized
                    // with the class's JsonSerializerSettings and wrapped in a StringContent,
                    // which encodes as UTF-8 by default.
                    request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture));                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body,JsonSerializerSettings));
                    // This replaces the text/plain Content-Type that StringContent sets by
                    // default, so the server sees application/json.
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // POST targets the vehicles collection of the dispatch. The 202 branch below
                    // parses an AsyncCorrelation from the response, not the added vehicle.
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    // Asks for JSON, which ReadObjectResponseAsync then parses in the 202, 400,
                    // 403 and 500 branches.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    // Example: incidentId "INC 7" and dispatchId "D/2" give
                    // "v1/incidents/INC%207/dispatches/D%2F2/vehicles". EscapeDataString turns a
                    // slash inside an id into %2F, so an id cannot add or change path segments.
                    var urlBuilder_ = new System.Text.StringBuilder();
                    urlBuilder_.Append("v1/incidents/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(incidentId, System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/").Append("dispatches/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(dispatchId, System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/vehicles");

                    // The string has no scheme, so RelativeOrAbsolute yields a relative URI that
                    // HttpClient resolves against its BaseAddress; with no BaseAddress, SendAsync
                    // throws. Because the path has no leading slash, it is appended after the last
                    // slash of the base, so a base address without a trailing slash loses its
                    // final segment.
                    request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead makes SendAsync complete once the headers arrive, and
                    // the body is read later by whichever branch handles the status. The response
                    // therefore has to stay undisposed until that read is done.
                    // ConfigureAwait(false) lets the method continue without the caller's
                    // synchronization context.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Nothing in this method sets the flag to false, so the finally block always
                    // disposes the response, after any branch has already read its body.
                    var disposeResponse_ = true;
                    try
                    {
                        // A single dictionary collects response headers and then content headers.
                        // Assignment through the indexer means a content header with the same name
                        // as a response header replaces it. The same dictionary goes into the
                        // success result and into every exception.
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content headers are read only when content is present, so a response
                        // without a body still yields a headers dictionary.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // The enum is cast to its number, for example HttpStatusCode.Accepted
                        // becomes 202. A code without a branch below, such as 200 or 299, falls
                        // through to the final else and is treated as an error.
                        var status_ = ((int)response_.StatusCode);
                        if (status_ == 202)
                        {
                            // The body is parsed as an AsyncCorrelation. If no object comes back,
                            // an ApiException is thrown that keeps the raw Text, so a 202 result
                            // never carries a null payload.
                            var objectResponse_ = await ReadObjectResponseAsync<AsyncCorrelation>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // This is the only return in the method: the status, the merged
                            // headers and the parsed correlation, wrapped in a SwaggerResponse.
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // A 400 body is parsed as an ApiError. When parsing yields an object,
                            // the thrown ApiException<ApiError> carries it; when it does not, a
                            // plain ApiException with the raw text is thrown. A caller may
                            // therefore meet either type for the same status.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Invalid request body", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            // A 401 body is not parsed, only read as text, and missing content
                            // becomes string.Empty. This read is not given the cancellation token.
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // A 403 follows the same parse-then-throw pattern as 400. The message
                            // text is passed through unchanged as the exception message.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Temporarily a catch-all to workaround 500 Internal Server Errors from CAD Cloud. Also for required privileges missing from Authorization header.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            // A 404 is handled like 401: raw text, or string.Empty when there is
                            // no content. The message does not say whether the incident or the
                            // dispatch could not be found.
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // A 500 follows the same ApiError pattern as 400 and 403. The parsed
                            // error object is the only detail a caller gets beyond the fixed
                            // message.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Any other status ends here, including other 2xx codes. Missing
                            // content yields null here, where the 401 and 404 branches use
                            // string.Empty. For example, a 204 reply throws "The HTTP status code
                            // of the response was not expected (204)." with null text.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // This finally runs after the return or any throw above, releasing the
                        // response and its connection only once the body has been read.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The flag is still false at this point, so this dispose never runs in this method
                // and the HttpClient survives the call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>Update a Vehicle</summary>
        /// <param name="customer_ID">Required for support purposes by PELRAVEL.</param>
        /// <param name="sessionId">A globally unique string, used that both CDX Adapter and CAD Cloud can use to track/trace/correlate requests</param>
        /// <param name="incidentId">CAD Cloud Incident ID</param>
        /// <param name="dispatchId">CAD Cloud Incident Dispatch ID</param>
        /// <param name="vehicleId">CAD Cloud Involved Vehicle ID</param>
        /// <param name="body">The values of the properties to be changed for the Vehicle</param>
        /// <returns>Successful operation - Accepted for asynchronous processing</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, InvolvedVehicle body)
        {
            // Passes CancellationToken.None, so a call through this overload cannot be cancelled
            // by the caller; only the HttpClient's own timeout can stop it.
            return UpdateVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, body, System.Threading.CancellationToken.None);
        }

        /// <summary>Update a Vehicle</summary>
        /// <param name="customer_ID">Required for support purposes by PELRAVEL.</param>
        /// <param name="sessionId">A globally unique string, used that both CDX Adapter and CAD Cloud can use to track/trace/correlate requests</param>
        /// <param name="incidentId">CAD Cloud Incident ID</param>
        /// <param name="dispatchId">CAD Cloud Incident Dispatch ID</param>
        /// <param name="vehicleId">CAD Cloud Involved Vehicle ID</param>
        /// <param name="body">The values of the properties to be changed for the Vehicle</param>
        /// <returns>Successful operation - Accepted for asynchronous processing</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> UpdateVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, InvolvedVehicle body, System.Threading.CancellationToken cancellationToken)
        {
            // Same checks as AddVehicleAsync, plus vehicleId, which becomes the last path segment
            // of the URL.
            if (incidentId == null)
                throw new System.ArgumentNullException("incidentId");
            
            if (dispatchId == null)
                throw new System.ArgumentNullException("dispatchId");
            
            if (vehicleId == null)
                throw new System.ArgumentNullException("vehicleId");

            // The body is required here too; a null one is refused before serialization.
            if (body == null)
                throw new System.ArgumentNullException("body");

            // The shared _httpClient is used and disposeClient_ stays false, as in the add method,
            // so the client outlives this call.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // Disposing the request at the end of the using block also disposes its JSON
                // content, whether the method returns or throws.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // This null check runs inside the request block; the request is disposed
                    // before the exception leaves the method.
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    // The invariant-culture strings go out as raw headers, and a value rejected by
                    // TryAddWithoutValidation is silently dropped.
                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));                    if (sessionId == null)
                        throw new System.ArgumentNullException("sessionId");
                    // The whole InvolvedVehicle is serialized. Which properties are written, for
                    // instance whether null ones are left out, depends on JsonSerializerSettings,
                    // which this method does not set.
                    request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture));                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body,JsonSerializerSettings));
                    // The default text/plain type of StringContent is replaced with
                    // application/json.
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // PUT is the only difference from the add request apart from the extra
                    // vehicleId segment in the path.
                    request_.Method = new System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    // Example: incidentId "42", dispatchId "3" and vehicleId "V-9" give
                    // "v1/incidents/42/dispatches/3/vehicles/V-9"; the hyphen is unreserved, so it
                    // is not escaped.
                    var urlBuilder_ = new System.Text.StringBuilder();
                    urlBuilder_.Append("v1/incidents/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(incidentId, System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/").Append("dispatches/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(dispatchId, System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/").Append("vehicles/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(vehicleId, System.Globalization.CultureInfo.InvariantCulture)));

                    // The relative URI relies on the client's BaseAddress, as in the add method.
                    request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);

                    // Only the headers are awaited here; each status branch reads the body
                    // afterwards, before the response is disposed.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Content headers overwrite same-named response headers in this
                        // dictionary, as in the add method.
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // As in the add method, the status decides the outcome: 202 returns, and
                        // every other code throws.
                        var status_ = ((int)response_.StatusCode);
                        if (status_ == 202)
                        {
                            // If no AsyncCorrelation can be read from a 202 body, an ApiException
                            // is thrown instead of returning an empty result.
                            var objectResponse_ = await ReadObjectResponseAsync<AsyncCorrelation>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The only successful exit from the update.
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // For a 400, callers may receive ApiException<ApiError> or, when no
                            // error object is parsed, a plain ApiException.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Invalid request body", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            // For a 401, the body is kept as plain text, or string.Empty when
                            // absent, with no parsing and no cancellation token.
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // For a 403, the parsed ApiError is attached to the exception; without
                            // one, only the raw text is kept.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Temporarily a catch-all to workaround 500 Internal Server Errors from CAD Cloud. Also for required privileges missing from Authorization header.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            // For a 404, the raw text is kept; the message does not say which of
                            // the three ids matched nothing.
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // For a 500, the parsed ApiError is attached, as in the 400 and 403
                            // branches.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // For an unlisted status, missing content gives a null Text rather
                            // than an empty string, and the number is embedded in the message.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is always disposed here, after whichever branch ran has
                        // finished reading it.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The shared client is never disposed by this method, because the flag stays
                // false.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>Delete a Vehicle</summary>
        /// <param name="customer_ID">Required for support purposes by PELRAVEL.</param>
        /// <param name="sessionId">A globally unique string, used that both CDX Adapter and CAD Cloud can use to track/trace/correlate requests</param>
        /// <param name="incidentId">CAD Cloud Incident ID</param>
        /// <param name="dispatchId">CAD Cloud Incident Dispatch ID</param>
        /// <param name="vehicleId">CAD Cloud Involved Vehicle ID</param>
        /// <returns>Successful operation - Accepted for asynchronous processing</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId)
        {
            // Passes CancellationToken.None, so this overload cannot be cancelled by the caller.
            return DeleteVehicleAsync(customer_ID, sessionId, incidentId, dispatchId, vehicleId, System.Threading.CancellationToken.None);
        }

        /// <summary>Delete a Vehicle</summary>
        /// <param name="customer_ID">Required for support purposes by PELRAVEL.</param>
        /// <param name="sessionId">A globally unique string, used that both CDX Adapter and CAD Cloud can use to track/trace/correlate requests</param>
        /// <param name="incidentId">CAD Cloud Incident ID</param>
        /// <param name="dispatchId">CAD Cloud Incident Dispatch ID</param>
        /// <param name="vehicleId">CAD Cloud Involved Vehicle ID</param>
        /// <returns>Successful operation - Accepted for asynchronous processing</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> DeleteVehicleAsync(string customer_ID, string sessionId, string incidentId, string dispatchId, string vehicleId, System.Threading.CancellationToken cancellationToken)
        {
            // Only the three path ids are checked up front. There is no body to check, because the
            // delete sends none.
            if (incidentId == null)
                throw new System.ArgumentNullException("incidentId");
            
            if (dispatchId == null)
                throw new System.ArgumentNullException("dispatchId");
            
            if (vehicleId == null)
                throw new System.ArgumentNullException("vehicleId");

            // The delete uses the same _httpClient instance, which the outer finally does not
            // dispose.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The request message, without content here, is disposed when this block exits.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // customer_ID is checked after the request message exists, as in the other two
                    // methods.
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    // The identifying headers are set as for add and update; a value rejected by
                    // TryAddWithoutValidation is dropped without error.
                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));                    if (sessionId == null)
                        throw new System.ArgumentNullException("sessionId");
                    // After the sessionId header is added on this line, DELETE is set. No Content
                    // is assigned, so the request carries no Content-Type header.
                    request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture));                    request_.Method = new System.Net.Http.HttpMethod("DELETE");
                    // JSON is still requested, because the 202 and error branches parse JSON
                    // bodies.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    // Builds the same item path as the update, for example
                    // "v1/incidents/42/dispatches/3/vehicles/V-9".
                    var urlBuilder_ = new System.Text.StringBuilder();
                    urlBuilder_.Append("v1/incidents/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(incidentId, System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/").Append("dispatches/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(dispatchId, System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/").Append("vehicles/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(vehicleId, System.Globalization.CultureInfo.InvariantCulture)));

                    // The relative path is resolved against the client's BaseAddress.
                    request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);

                    // The body is left unread until the matching status branch reads it.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers come first and content headers second, so content
                        // headers win on a name clash.
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // A successful delete is expected to answer 202 as well; 200 or 204 are
                        // not listed and end in the final else.
                        var status_ = ((int)response_.StatusCode);
                        if (status_ == 202)
                        {
                            // A 202 reply to a delete still has to carry an AsyncCorrelation body;
                            // otherwise an ApiException is thrown.
                            var objectResponse_ = await ReadObjectResponseAsync<AsyncCorrelation>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The returned result holds the correlation, not the removed vehicle.
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // The parsed ApiError from a 400 is attached to the exception when
                            // present.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The message text is fixed and is the same one the add and update
                            // methods use for this status.
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Invalid request body", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            // A 401 reply is read as raw text, with string.Empty when there is no
                            // content.
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // A 403 follows the same two-way throw as 400: with or without a
                            // parsed ApiError.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Temporarily a catch-all to workaround 500 Internal Server Errors from CAD Cloud. Also for required privileges missing from Authorization header.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            // A 404 reply is kept as raw text, with string.Empty when there is no
                            // content.
                            var responseText_ = ( response_.Content == null ) ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // A 500 reply is parsed as an ApiError before the throw.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // An unlisted status keeps a null Text when there is no content, and
                            // its number appears in the exception message.
                            var responseText_ = ( response_.Content == null ) ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is always disposed here, once any branch has read its body.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The flag stays false, so the shared client remains usable after the delete.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>Find Previous Incidents At Location</summary>
        /// <param name="customer_ID">Required for support purposes by PELRAVEL.</param>
        /// <param name="sessionId">A globally unique string, used that both CDX Adapter and CAD Cloud can use to track/trace/correlate requests</param>
        /// <param name="body">The incident search request</param>
        /// <returns>Successful operation</returns>
        /// <exception cref="Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(string customer_ID, string sessionId, IncidentAddressSearchRequest body)
        {
            // The search body and both header values are passed on unchanged to the overload that
            // takes a token, with CancellationToken.None, so this call cannot be cancelled by the
            // caller.
            return FindPreviousIncidentsByLocationAsync(customer_ID, sessionId, body, System.Threading.CancellationToken.None);
        }
    }
}
