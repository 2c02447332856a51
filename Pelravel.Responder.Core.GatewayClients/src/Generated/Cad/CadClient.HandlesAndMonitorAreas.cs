/*
 * Wraps three GET endpoints, for a session's incident handles, unit handles and monitor areas, as
 * typed async calls, plus a no-token shortcut for setting monitor areas. Each call takes the same
 * path. It checks its arguments, builds a request with a Customer-ID header and a JSON Accept
 * header, and targets a relative path that contains the escaped session id. It then sends the
 * request through the shared _httpClient and collects the response and content headers into one
 * dictionary. Finally it branches on the status code. Only status 200 with a non-null body returns
 * a SwaggerResponse carrying status, headers and the deserialized object. Every other outcome
 * throws ApiException or ApiException<ApiError>.
 */
#pragma warning disable 108 // Disable "CS0108 '{derivedDto}.ToJson()' hides inherited member '{dtoBase}.ToJson()'. Use the new keyword if hiding was intended."
#pragma warning disable 114 // Disable "CS0114 '{derivedDto}.RaisePropertyChanged(String)' hides inherited member 'dtoBase.RaisePropertyChanged(String)'. To make the current member override that implementation, add the override keyword. Otherwise add the new keyword."
#pragma warning disable 472 // Disable "CS0472 The result of the expression is always 'false' since a value of type 'Int32' is never equal to 'null' of type 'Int32?'
#pragma warning disable 1573 // Disable "CS1573 Parameter '...' has no matching param tag in the XML comment for ...
#pragma warning disable 1591 // Disable "CS1591 Missing XML comment for publicly visible type or member ..."
#pragma warning disable 8073 // Disable "CS8073 The result of the expression is always 'false' since a value of type 'T' is never equal to 'null' of type 'T?'"
#pragma warning disable 3016 // Disable "CS3016 Arrays as attribute arguments is not CLS-compliant"
#pragma warning disable 8603 // Disable "CS8603 Possible null reference return"

#nullable enable

namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    using System = global::System;

    public partial class CadClient : Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ICadClient
    {
        /// <summary>
        /// Sends GET v1/sessions/{sessionId}/incidentHandles and returns the decoded handle
        /// collection together with the status and merged headers. A null sessionId or customer_ID
        /// throws ArgumentNullException. Any status other than 200 throws. The cancellationToken
        /// reaches only SendAsync and ReadObjectResponseAsync; the raw-text reads for 401, 404 and
        /// unexpected codes take no token.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<IncidentHandle>>> GetIncidentHandlesForSessionAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken)
        {
            // sessionId is checked before any request object exists, while customer_ID is checked
            // later, inside the using block.
            if (sessionId == null)
                throw new System.ArgumentNullException("sessionId");
    
            // The shared client is used as-is; because disposeClient_ is set to false and never
            // changed, the finally block never disposes it, so the same _httpClient serves later
            // calls.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The using disposes the request on every exit, including the
                // ArgumentNullException thrown just below and any exception from SendAsync.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // Throwing here happens before anything is sent; the using still disposes the
                    // half-built request.
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    // TryAddWithoutValidation adds the value without checking header syntax and
                    // reports rejection by returning false rather than throwing; that return value
                    // is ignored here.
                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    // Asks for JSON, which is the format ReadObjectResponseAsync then decodes on
                    // the 200, 400, 403 and 500 branches.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    var urlBuilder_ = new System.Text.StringBuilder();
                    // EscapeDataString keeps the id in a single path segment, for example a
                    // sessionId of a/b becomes a%2Fb, so it cannot add extra segments to the
                    // route.
                    urlBuilder_.Append("v1/sessions/").Append(System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture))).Append("/incidentHandles");
    
                    // The path has no scheme or leading slash, so it stays relative and HttpClient
                    // resolves it against its BaseAddress; with a base path ending in a slash,
                    // v1/... is appended under that path.
                    request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);
    
                    // ResponseHeadersRead lets SendAsync complete once headers arrive, so the body
                    // is still unread; every branch below reads it before the finally disposes the
                    // response.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Stays true on every path, so the response is always disposed once this try
                    // block exits.
                    var disposeResponse_ = true;
                    try
                    {
                        // One flat dictionary of headers is passed unchanged to both the success
                        // result and every exception.
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content headers such as Content-Type are merged after the response
                        // headers; since the indexer assigns, a content header with the same key
                        // as a response header replaces it.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
    
                        // The enum is cast to int so that any code, including ones HttpStatusCode
                        // does not name, can be compared and reported.
                        var status_ = (int) response_.StatusCode;
                        if (status_ == 200)
                        {
                            // The body is decoded as the success type only on 200; other codes
                            // never attempt this type.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<IncidentHandle>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 whose body decodes to null, for example the literal JSON null,
                            // is still treated as a failure and throws with the raw text in the
                            // exception.
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The only non-throwing exit; the object is already fully read, so
                            // disposing the response in the finally does not affect the returned
                            // value.
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<IncidentHandle>>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // On 400 the body is decoded as ApiError, so the caller can inspect
                            // the server's error details instead of raw text.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // If the 400 body decodes to null, a plain ApiException carrying
                                // the raw text is thrown instead of the typed one.
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The typed exception carries both the raw text and the decoded
                            // ApiError.
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Invalid request body", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            // 401 is not decoded; the raw body is read, or string.Empty when there
                            // is no content.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // 403 follows the same decode-then-throw pattern as 400, with the same
                            // null fallback to a plain ApiException.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The exception message is the fixed text in the string, and the
                            // decoded ApiError travels with it.
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Temporarily a catch-all to workaround 500 Internal Server Errors from CAD Cloud. Also for required privileges missing from Authorization header.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            // 404 carries only raw text, or string.Empty without content, so
                            // callers cannot read a typed ApiError here.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // 500 is decoded as ApiError like 400 and 403.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Any other code lands here, including success codes other than 200,
                            // such as 204; unlike 401 and 404, missing content gives null response
                            // text rather than string.Empty.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            // The numeric status is embedded in the message, for example "(502)".
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Always true at this point, so the response and its content stream are
                        // released whether the method returned or threw.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Never taken, because disposeClient_ was fixed to false above.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    
        /// <summary>
        /// Convenience overload that passes CancellationToken.None, so the call cannot be cancelled
        /// by the caller.
        /// </summary>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID, string sessionId)
        {
            return GetUnitHandlesForSessionAsync(customer_ID, sessionId, System.Threading.CancellationToken.None);
        }
    
        
        /// <summary>
        /// Same flow as the incident-handle call, but for the /unitHandles route, decoding an
        /// ICollection&lt;UnitHandle&gt; on 200. The argument checks, header merge, status branches
        /// and disposal all behave the same way.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<UnitHandle>>> GetUnitHandlesForSessionAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken)
        {
            // A null sessionId fails before the request is built, and a null customer_ID fails
            // inside the using, exactly as in the incident-handle call.
            if (sessionId == null)
                throw new System.ArgumentNullException("sessionId");
    
            // As with the other calls, the client is borrowed and never disposed here.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    var urlBuilder_ = new System.Text.StringBuilder();
                    // Only the final segment differs from the incident-handle route, and the
                    // session id is escaped the same way.
                    urlBuilder_.Append("v1/sessions/").Append(System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture))).Append("/unitHandles");
    
                    request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);
    
                    // Headers-only completion again, so the body stream stays open until a branch
                    // reads it or the finally disposes it.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content headers win over response headers on a shared key.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
    
                        var status_ = (int) response_.StatusCode;
                        if (status_ == 200)
                        {
                            // The element type is the only difference from the incident-handle
                            // success branch.
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<UnitHandle>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // An empty JSON array decodes to a non-null empty collection and
                            // returns normally; only a null result throws.
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<UnitHandle>>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // The 400, 403 and 500 branches decode ApiError; the 401 and 404
                            // branches keep raw text.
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
                            // Unlisted codes throw with null text when there is no content.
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
        /// Convenience overload with CancellationToken.None for the monitor-area read.
        /// </summary>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId)
        {
            return GetMonitorAreasAsync(customer_ID, sessionId, System.Threading.CancellationToken.None);
        }
    
        
        /// <summary>
        /// Sends GET v1/sessions/{sessionId}/monitorAreas and returns a single MonitorAreas object
        /// rather than a collection. Unlike the handle calls, it has a dedicated 304 branch.
        /// </summary>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MonitorAreas>> GetMonitorAreasAsync(string customer_ID, string sessionId, System.Threading.CancellationToken cancellationToken)
        {
            // The same two-stage null checks apply, with sessionId checked first and customer_ID
            // inside the using.
            if (sessionId == null)
                throw new System.ArgumentNullException("sessionId");
    
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));
                    
                    var urlBuilder_ = new System.Text.StringBuilder();
                    // Escaping keeps the session id as one segment of the /monitorAreas route.
                    urlBuilder_.Append("v1/sessions/").Append(System.Uri.EscapeDataString(ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture))).Append("/monitorAreas");
    
                    request_.RequestUri = new System.Uri(urlBuilder_.ToString(), System.UriKind.RelativeOrAbsolute);
    
                    // Nothing here sets If-None-Match, so a 304 can only occur if the client or a
                    // handler adds that header elsewhere.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }
    
                        var status_ = (int) response_.StatusCode;
                        if (status_ == 200)
                        {
                            // The body is decoded as MonitorAreas on 200, and a null result throws
                            // as in the handle calls.
                            var objectResponse_ = await ReadObjectResponseAsync<MonitorAreas>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MonitorAreas>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 304)
                        {
                            // 304 is handled as an error, not a cached success: its raw body,
                            // usually empty, is read and an ApiException is thrown. Callers must
                            // catch status 304 to tell "unchanged" apart from a failure.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response not modified based upon ETag supplied in optional If-None-Match header", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 400)
                        {
                            // From 400 onward the branches match the handle calls: 400, 403 and
                            // 500 decode ApiError, while 401 and 404 keep raw text.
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
                            // Unlisted codes, now excluding 304, throw with null text when there
                            // is no content.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed on every exit, including the 304 branch.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Never taken, because disposeClient_ stays false, so the shared client outlives
                // this call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }
    
        /// <summary>
        /// Shortcut that sends the given MonitorAreas body for the session with
        /// CancellationToken.None, so the call cannot be cancelled. Its result is the non-generic
        /// SwaggerResponse, which carries no decoded body.
        /// </summary>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> SetMonitorAreasAsync(string customer_ID, string sessionId, MonitorAreas body)
        {
            return SetMonitorAreasAsync(customer_ID, sessionId, body, System.Threading.CancellationToken.None);
        }
    }
}

#pragma warning restore  108
#pragma warning restore  114
#pragma warning restore  472
#pragma warning restore  1573
#pragma warning restore  1591
#pragma warning restore  8073
#pragma warning restore  3016
#pragma warning restore  8603
