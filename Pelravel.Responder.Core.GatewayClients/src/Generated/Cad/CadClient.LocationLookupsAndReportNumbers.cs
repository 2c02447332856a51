/*
 * Sends three CAD gateway calls over the shared HTTP client and turns each reply into either a
 * typed SwaggerResponse or an ApiException. Each async method first checks its required arguments.
 * It then builds an HttpRequestMessage with a JSON Accept header, adds Customer-ID and sessionId
 * headers where the call needs them, and appends a relative path. It sends the request with
 * ResponseHeadersRead, so the body is read only after the status is known. The response and
 * content headers are merged into one dictionary that goes with every result and every exception,
 * and the status code picks the single success branch or one of the throwing branches; the
 * overloads without a token forward CancellationToken.None.
 */
namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    using System = global::System;

    public partial class CadClient : global::Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ICadClient
    {
        /// <summary>
        /// Find the incidents at the passed location.
        /// </summary>
        /// <returns>Results Ok</returns>
        public virtual async global::System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentAddressSearchResponse>> FindPreviousIncidentsByLocationAsync(string customer_ID, string sessionId, IncidentAddressSearchRequest body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The client comes from the instance field and disposeClient_ stays false, so the
            // outer finally leaves it open for later calls on this instance. Disposing a shared
            // HttpClient here would make those later calls fail.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request, and with it the StringContent attached to
                // it, once the response has been read or an exception has been thrown.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The header arguments are checked only here, after the request object exists.
                    // customer_ID is tested first, so when both header values are null the
                    // exception names customer_ID.
                    if (customer_ID == null)
                        throw new global::System.ArgumentNullException("customer_ID");

                    // TryAddWithoutValidation stores the converted value as given, skipping the
                    // header format checks that Headers.Add would run. The value is converted with
                    // the invariant culture, so it does not depend on the machine's locale.
                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, global::System.Globalization.CultureInfo.InvariantCulture));

                    if (sessionId == null)
                        throw new global::System.ArgumentNullException("sessionId");

                    request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, global::System.Globalization.CultureInfo.InvariantCulture)); 
                    // body is not null-checked in this method. Newtonsoft serializes a null body
                    // as the JSON literal null, and that literal is what gets posted.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    // The content type is set explicitly because StringContent otherwise labels
                    // its body text/plain.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    // The Accept header asks for JSON, which is the format both the success reader
                    // and the ApiError reader below parse.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json")); 
                    

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The path has no leading slash and is relative, so it resolves against the
                    // HttpClient's BaseAddress. A client without a BaseAddress cannot send this
                    // request.
                    urlBuilder_.Append("v1/incidents/locationIncidentSearch");

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // With ResponseHeadersRead, SendAsync completes as soon as the headers arrive
                    // and leaves the body unread. Every branch below reads the body before the
                    // finally disposes the response. The token reaches the send and
                    // ReadObjectResponseAsync, but not the ReadAsStringAsync calls in the
                    // text-only branches.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // The flag is never cleared, so the finally disposes the response on every
                    // path, including each branch that throws.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied first and content headers second through the
                        // indexer. A key found in both collections therefore keeps the content
                        // header's values instead of throwing on the duplicate.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content or its header collection can be missing on some replies; this
                        // guard skips the second copy then instead of failing.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // The status is cast to int so codes with no HttpStatusCode name still
                        // compare as numbers and print as digits in the messages below.
                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success here. The parsed
                        // IncidentAddressSearchResponse is wrapped together with the status and
                        // the merged headers.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<IncidentAddressSearchResponse>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // If the reader yields no object, the call throws instead of returning
                            // a success with a null payload. objectResponse_.Text keeps the body
                            // as it was read, for diagnosis.
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentAddressSearchResponse>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // Replies with 400, 403 and 500 carry an ApiError body. It is parsed
                            // and thrown inside ApiException<ApiError> so callers can inspect the
                            // server's error object. A reply that yields no ApiError falls back to
                            // a plain ApiException with the raw text.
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
                            // Replies with 401 and 404 are not parsed. The raw body text goes into
                            // the exception, or an empty string when the response has no content.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // This branch throws the same exception type as the 400 and 500
                            // branches, so callers tell them apart by the status code carried in
                            // the exception.
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Temporarily a catch-all to workaround 500 Internal Server Errors from CAD Cloud. Also for required privileges missing from Authorization header.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Every status not listed above ends here, including other 2xx codes
                            // such as 201 or 204. Unlike the 401 and 404 branches, a response
                            // without content gives null here, not an empty string.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // Example: a 502 reply produces the message "The HTTP status code of
                            // the response was not expected (502)." together with the body text
                            // and the headers.
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposing the response releases the connection that ResponseHeadersRead
                        // kept open. It runs only after a branch has finished reading the body.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Generate and assign incident a dispatch's incident report number in the specified dispatch ID.
        /// </summary>
        /// <returns>Ok</returns>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId)
        {
            // Forwards to the overload below with CancellationToken.None, so a call made this way
            // cannot be cancelled.
            return GenerateAndAssignIncidentReportNumberV2Async(customer_ID, sessionId, incidentId, dispatchId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Generate and assign incident a dispatch's incident report number in the specified dispatch ID.
        /// </summary>
        /// <returns>Ok</returns>
        public virtual async global::System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>> GenerateAndAssignIncidentReportNumberV2Async(string customer_ID, string sessionId, string incidentId, string dispatchId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The path arguments are checked before any request is built, so a null incidentId or
            // dispatchId throws without touching the client. The header arguments are checked
            // later, inside the request block, in the same order as in the incident search.
            if (incidentId == null)
                throw new global::System.ArgumentNullException("incidentId");

            if (dispatchId == null)
                throw new global::System.ArgumentNullException("dispatchId");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    if (customer_ID == null)
                        throw new global::System.ArgumentNullException("customer_ID");

                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, global::System.Globalization.CultureInfo.InvariantCulture));

                    if (sessionId == null)
                        throw new global::System.ArgumentNullException("sessionId");

                    request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, global::System.Globalization.CultureInfo.InvariantCulture)); 
                    // The PUT carries an empty UTF-8 string body labelled application/json. The
                    // identifiers travel only in the path.
                    var content_ = new global::System.Net.Http.StringContent("", global::System.Text.Encoding.UTF8, "application/json");
                    request_.Content = content_;
                    // A new HttpMethod is built from the verb string; it stands for the same
                    // method as HttpMethod.Put.
                    request_.Method = new global::System.Net.Http.HttpMethod("PUT");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    urlBuilder_.Append("v2/incidents/");
                    // Each id is escaped as a data string so it stays one path segment. For
                    // example, incidentId "INC 7/1" and dispatchId "D2" give
                    // "v2/incidents/INC%207%2F1/dispatches/D2/reportNumber".
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(incidentId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/dispatches/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(dispatchId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/reportNumber");

                    var url_ = urlBuilder_.ToString();
                    // Like the search path, this one is relative and resolves against the client's
                    // BaseAddress.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // The body stays unread until a status branch consumes it, and the finally
                    // below disposes the response only after that.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        // This endpoint succeeds only with 202 and returns an AsyncCorrelation. A
                        // 200 reply is not matched and falls through to the unexpected-status
                        // exception in the final else.
                        if (status_ == 202)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<AsyncCorrelation>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 202 whose body yields no AsyncCorrelation is raised as an error
                            // carrying the raw text, so callers never receive a null correlation.
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<AsyncCorrelation>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // The error branches follow the same rules as in the incident search:
                            // ApiError bodies for 400, 403 and 500, and raw text for 401 and 404.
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
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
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
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // This branch also catches a 200 or 204, since only 202 is treated as
                            // success for this call.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Returns a list of premise hazards that are near the provided point.
        /// </summary>
        /// <returns>Ok</returns>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body)
        {
            // Forwards with CancellationToken.None, so this overload cannot be cancelled once
            // started.
            return GetPremiseHazardsByLocationV2Async(body, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Returns a list of premise hazards that are near the provided point.
        /// </summary>
        /// <returns>Ok</returns>
        public virtual async global::System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<V2PremiseHazards>> GetPremiseHazardsByLocationV2Async(MapPoint body, global::System.Threading.CancellationToken cancellationToken)
        {
            // Unlike the incident search, a null body is rejected here, before any request is
            // created.
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // No Customer-ID or sessionId headers are added. The request carries only the
                    // serialized MapPoint, its JSON content type and the Accept header.
                    var content_ = new global::System.Net.Http.StringContent(global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The v2 path is relative too, so it also depends on the client's BaseAddress.
                    urlBuilder_.Append("v2/premisehazards/locationsearch");

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead applies here as well: each branch below reads the body
                    // before the response is disposed.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        // A 200 reply is the only success and yields the parsed V2PremiseHazards.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<V2PremiseHazards>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A success reply that yields no object is raised as an ApiException
                            // carrying the raw text, not returned as an empty result.
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<V2PremiseHazards>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // Replies with 400, 403 and 500 are parsed as ApiError, and 401 is
                            // read as raw text, matching the other two calls.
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
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Temporarily a catch-all to workaround 500 Internal Server Errors from CAD Cloud. Also for required privileges missing from Authorization header.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // This method has no 404 branch, so a missing resource ends here too
                            // and surfaces with the message "The HTTP status code of the response
                            // was not expected (404)." and the body text or null.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed on every path once its body has been read or an
                        // exception is on its way out.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Forwards to the GetProvisioningAsync overload that takes a CancellationToken, passing
        /// CancellationToken.None, so a call made this way cannot be cancelled.
        /// </summary>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CADProvisioning>> GetProvisioningAsync()
        {
            return GetProvisioningAsync(System.Threading.CancellationToken.None);
        }
    }
}
