/*
 * Calls the incident endpoints of a remote service through the shared _httpClient. One POST sends
 * a set of dispatch handles and returns a collection of tagged incident summaries, two GETs fetch
 * a multi-dispatch or single-dispatch incident by id, and the remaining overloads forward to their
 * token-taking versions. Each async method checks its arguments, adds Customer-ID and sessionId
 * headers (plus an optional If-None-Match on the GETs), and sends a relative URL that is resolved
 * against the client's base address. It then merges response and content headers into one
 * dictionary. Only status 200 produces a SwaggerResponse with status, headers and the decoded
 * object; every other status, 304 included, ends in an ApiException carrying the status, body text
 * and headers.
 */
using Pelravel.Responder.Core.GatewayClients.Base;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;
using System.Net;

namespace Pelravel.Responder.Core.GatewayClients.Generated.Cad
{
    public partial class CadClient : BaseClient, ICadClient
    {
        /// <summary>
        /// Get an incident's (and its associated dispatches') summary by one or more dispatch handles
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException"> A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedIncidentSummary>>> GetIncidentSummariesByHandlesAsync(string customer_ID, string sessionId, System.Collections.Generic.IEnumerable<ETaggedDispatchIncidentHandle> body, System.Threading.CancellationToken cancellationToken)
        {
            // The body is checked before anything else, so a null body fails even when the header
            // arguments are also null; an empty collection passes this check and is serialized as
            // an empty JSON array.
            if (body == null)
                throw new System.ArgumentNullException("body");

            // Borrows the class-wide client instead of creating one, so connection reuse and the
            // base address come from however that field was set up.
            var client_ = _httpClient;
            // This flag is set false here and never changed, so the finally block below leaves the
            // shared client open for later calls.
            var disposeClient_ = false;
            try
            {
                // The using disposes the request, and with it the content attached later, both
                // after a normal return and when one of the header checks below throws.
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    // The header arguments are checked only after the request object exists, but
                    // still before anything is sent, so a null here costs no network traffic.
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    else
                        request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));
                    // The header name is sent exactly as written; TryAddWithoutValidation skips
                    // format checks, and its bool result is not checked.
                    if (sessionId == null)
                        throw new System.ArgumentNullException("sessionId");
                    else
                        request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture));

                    // The whole handle collection is enumerated and serialized once, here, using
                    // the class's JsonSerializerSettings; a lazy sequence passed by the caller
                    // runs at this point.
                    var content_ = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings));
                    // Parsing a plain media type replaces StringContent's default text/plain
                    // header, so the body is labelled application/json without a charset
                    // parameter.
                    content_.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // POST is used because the handles travel in the body rather than the URL.
                    request_.Method = new System.Net.Http.HttpMethod("POST");
                    // Asks the server for JSON, which is what the 200, 400, 403 and 500 branches
                    // below try to decode.
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var urlBuilder_ = new System.Text.StringBuilder();
                    // The path has no leading slash, no id segment and no query string; all
                    // selection data is in the JSON body.
                    urlBuilder_.Append("v1/incidents");

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute keeps the path relative, so HttpClient joins it to its
                    // BaseAddress; without a base address, SendAsync rejects a relative URI with
                    // InvalidOperationException.
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns as soon as the headers arrive, leaving the body
                    // unread on the connection, so the response must stay undisposed until the
                    // branch below has read it; ConfigureAwait(false) keeps continuations off the
                    // caller's synchronization context.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // The response is owned by this method and released in the finally block after
                    // whichever branch runs, whether it returns or throws.
                    var disposeResponse_ = true;
                    try
                    {
                        // Collects all headers into one dictionary so the success result and every
                        // exception can expose them together.
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content headers such as Content-Type are stored on the content, not the
                        // response, so they are copied in a second pass; a key present in both
                        // ends up with the content value because the indexer overwrites.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // The status enum is cast to its number, so, for example,
                        // HttpStatusCode.NotFound becomes 404 and is matched by the branch that
                        // compares against 404.
                        var status_ = (int)response_.StatusCode;
                        // Only 200 counts as success; a 201 or 204 from this POST would fall
                        // through to the final else and throw.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<System.Collections.Generic.ICollection<ETaggedIncidentSummary>>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A 200 response whose read yields no object is turned into an
                            // exception instead of a success result holding null, so callers can
                            // rely on a non-null collection.
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The returned wrapper carries the numeric status and merged headers
                            // next to the decoded collection.
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<System.Collections.Generic.ICollection<ETaggedIncidentSummary>>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 400)
                        {
                            // For 400 the body is read as an ApiError so that the exception can
                            // carry the structured error to the caller.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The generic ApiException holds the decoded ApiError as well as the
                            // raw text, so callers can catch ApiException<ApiError> to inspect the
                            // server's error details.
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("Invalid request body", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            // For 401 the body is kept as raw text without decoding; a response
                            // with no content gives an empty string rather than null.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // 403 is decoded as an ApiError like 400 and 500, and the exception
                            // message is the fixed text on the next line regardless of what the
                            // body says.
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
                            // 404 is reported with the raw body text only, so a caller
                            // distinguishes it by the status passed to the exception, not by a
                            // typed error object.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // 500 is decoded as an ApiError; if the body cannot produce one, the
                            // plainer exception above is thrown instead of the typed one.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Any unlisted status lands here, with null instead of an empty string
                            // when there is no content; a 502, for example, gives the message "The
                            // HTTP status code of the response was not expected (502)."
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposing the response also releases the connection that
                        // ResponseHeadersRead left open, so this must run after every body read
                        // above.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Because the flag stays false, the shared client survives this call.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Get a multi-dispatch incident.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException"> A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId)
        {
            // Forwards with CancellationToken.None, so a call through this overload cannot be
            // cancelled by the caller.
            return GetMultiDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get a multi-dispatch incident.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException"> A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MultiDispatchIncident>> GetMultiDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, System.Threading.CancellationToken cancellationToken)
        {
            // The path argument is validated before the request is built, so a null incidentId is
            // reported even when customer_ID or sessionId is also null.
            if (incidentId == null)
                throw new System.ArgumentNullException("incidentId");

            // Uses the same shared client as the other operations; it is not disposed when this
            // method finishes.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    else
                        request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (sessionId == null)
                        throw new System.ArgumentNullException("sessionId");
                    else
                        request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture));
                    // If-None-Match is optional: when null the header is omitted and the server
                    // has no ETag to compare against, so a 304 should not arise from this
                    // request's own header.
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));

                    // This GET carries no body, so no content or Content-Type is set.
                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var urlBuilder_ = new System.Text.StringBuilder();
                    urlBuilder_.Append("v1/incidents/");
                    // The id is percent-escaped so it stays one path segment; for an incidentId of
                    // "A 1/2" the path becomes "v1/incidents/A%201%2F2".
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(incidentId, System.Globalization.CultureInfo.InvariantCulture)));

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // As in the POST, only headers are awaited here and the body is read later
                    // within the same try block.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // The header dictionary is built the same way for every status, including
                        // 304, whose headers the exception will carry.
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        // Success again means exactly 200; the decoded MultiDispatchIncident is
                        // returned only when it is non-null.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<MultiDispatchIncident>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<MultiDispatchIncident>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 304)
                        {
                            // A 304 is raised as an ApiException, not returned, so a caller that
                            // sent an ETag must catch the exception and check for status 304 to
                            // learn that its cached copy is still current.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response not modified based upon ETag supplied in optional If-None-Match header", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 400)
                        {
                            // The 400 branch matches the POST method's handling, decoding an
                            // ApiError and throwing the typed exception with the same message.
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
                            // 401 keeps the raw body text, using an empty string when there is no
                            // content.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Authorization header missing or invalid", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 403)
                        {
                            // 403 decoding and message match the other operations so callers can
                            // handle it in one place.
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
                            // 404 carries only raw text, so the status number is the way to tell a
                            // missing incident from other failures.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Resource not found", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // 500 throws the typed exception when an ApiError can be read,
                            // otherwise the plain exception with the raw text.
                            var objectResponse_ = await ReadObjectResponseAsync<ApiError>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ApiError>("If service encountered errors communicating with other services that it depends on", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Statuses outside the listed set, such as 202 or 503, end here with
                            // the number embedded in the message.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposal runs after the body has been read in every branch, since the
                        // response was opened with headers only.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // The shared client is left undisposed for other callers.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Get a single-dispatch incident.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException"> A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId)
        {
            // Passes CancellationToken.None through, so this overload waits until the HTTP call
            // completes or fails.
            return GetSingleDispatchIncidentAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId, System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get a single-dispatch incident.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException"> A server side error occurred.</exception>
        public virtual async System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SingleDispatchIncident>> GetSingleDispatchIncidentAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId, System.Threading.CancellationToken cancellationToken)
        {
            // Both path ids are checked before the request is built; incidentId is checked first,
            // so when both ids are null the exception names incidentId.
            if (incidentId == null)
                throw new System.ArgumentNullException("incidentId");

            // dispatchId is required because it forms the last path segment; there is no fallback
            // to the incident-level endpoint.
            if (dispatchId == null)
                throw new System.ArgumentNullException("dispatchId");

            // The borrowed client is reused and not disposed, as in the other operations.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new System.Net.Http.HttpRequestMessage())
                {
                    if (customer_ID == null)
                        throw new System.ArgumentNullException("customer_ID");
                    else
                        request_.Headers.TryAddWithoutValidation("Customer-ID", ConvertToString(customer_ID, System.Globalization.CultureInfo.InvariantCulture));
                    if (sessionId == null)
                        throw new System.ArgumentNullException("sessionId");
                    else
                        request_.Headers.TryAddWithoutValidation("sessionId", ConvertToString(sessionId, System.Globalization.CultureInfo.InvariantCulture));
                    // The optional ETag header is added only when a value is supplied, with the
                    // value sent as given.
                    if (if_None_Match != null)
                        request_.Headers.TryAddWithoutValidation("If-None-Match", ConvertToString(if_None_Match, System.Globalization.CultureInfo.InvariantCulture));

                    request_.Method = new System.Net.Http.HttpMethod("GET");
                    request_.Headers.Accept.Add(System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var urlBuilder_ = new System.Text.StringBuilder();
                    // The path nests the dispatch under its incident; each id is escaped
                    // separately.
                    urlBuilder_.Append("v1/incidents/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(incidentId, System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/dispatches/");
                    // For incidentId "INC 7" and dispatchId "D/2" the path becomes
                    // "v1/incidents/INC%207/dispatches/D%2F2", keeping the slash inside the
                    // dispatch id from adding a segment.
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(dispatchId, System.Globalization.CultureInfo.InvariantCulture)));

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new System.Uri(url_, System.UriKind.RelativeOrAbsolute);

                    // The cancellation token passed to SendAsync stops the wait for headers; later
                    // reads use what each call receives.
                    var response_ = await client_.SendAsync(request_, System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Headers from the response and its content are merged, content values
                        // overwriting any duplicate key.
                        var headers_ = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        var status_ = (int)response_.StatusCode;
                        // Only 200 produces a SingleDispatchIncident result; every other status
                        // throws.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<SingleDispatchIncident>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            return new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<SingleDispatchIncident>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 304)
                        {
                            // As with the multi-dispatch call, "not modified" arrives as an
                            // ApiException with status 304 and whatever body text the server sent.
                            var responseData_ = response_.Content == null ? string.Empty : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response not modified based upon ETag supplied in optional If-None-Match header", status_, responseData_, headers_, null);
                        }
                        else
                        if (status_ == 400)
                        {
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
                            // The fallback branch reads the body as text when present and passes
                            // null otherwise.
                            var responseData_ = response_.Content == null ? null : await response_.Content.ReadAsStringAsync().ConfigureAwait(false);
                            throw new Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Releases the response and its connection after the chosen branch has
                        // read the body.
                        if (disposeResponse_)
                            response_.Dispose();
                    }
                }
            }
            finally
            {
                // Leaves the shared client open.
                if (disposeClient_)
                    client_.Dispose();
            }
        }

        /// <summary>
        /// Get the summary of an incident and its associated dispatches
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="ApiException"> A server side error occurred.</exception>
        public virtual System.Threading.Tasks.Task<Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<IncidentSummary>> GetIncidentSummaryAsync(string customer_ID, string sessionId, string if_None_Match, string incidentId, string dispatchId)
        {
            // Forwards to the token-taking overload with CancellationToken.None, so this form
            // cannot be cancelled.
            return GetIncidentSummaryAsync(customer_ID, sessionId, if_None_Match, incidentId, dispatchId, System.Threading.CancellationToken.None);
        }
    }
}
