/*
 * Sends HTTP requests for camera devices and turns each reply into either a SwaggerResponse or an
 * ApiException. GetDeviceAsync issues a GET for one device and deserializes a Device. The login
 * and logout methods POST a JSON-serialized OfficerRequested body to the device's login or logout
 * path and return only the status and headers. Every method builds its URL from the shared
 * _baseUrl, sends through the shared _httpClient, merges response and content headers into one
 * dictionary, calls ProcessResponse, then branches on the numeric status. Listed error statuses
 * are read as an ErrorList and wrapped in ApiException<ErrorList>, while any status not listed
 * becomes a plain ApiException holding the raw body text.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3
{
    using System = global::System;

    public partial class SyriRioG3Client : global::Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ISyriRioG3Client
    {
        /// <summary>Retrieve a device</summary>
        /// <returns>Success</returns>
        /// <exception cref="global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Device>> GetDeviceAsync(string deviceId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Only null is rejected. An empty deviceId passes and yields a URL ending in
            // "devices/" with no id segment after it.
            if (deviceId == null)
                throw new global::System.ArgumentNullException("deviceId");

            // The client comes from the base class field and is shared by every call on this
            // instance, so this method borrows it rather than owning it.
            var client_ = _httpClient;
            // Stays false throughout, so the outer finally leaves the shared client open for later
            // calls.
            var disposeClient_ = false;
            try
            {
                // Disposing the request at the end of this block also disposes any content
                // attached to it.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // Asks the server for JSON, the format every branch below deserializes from.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // A null or empty _baseUrl leaves the URL relative, starting at "devices/".
                    // HttpClient then resolves it against its BaseAddress if one is set.
                    if (!string.IsNullOrEmpty(_baseUrl))
                        urlBuilder_.Append(_baseUrl);
                    // Appended with no separator, so _baseUrl must end with a slash: a base of
                    // "api/" gives "api/devices/7", while "api" would give "apidevices/7".
                    urlBuilder_.Append("devices/");
                    // Escaping keeps the id within one path segment. An id of "a/b" is sent as
                    // "a%2Fb" instead of adding a level to the path. The id first goes through
                    // ConvertToString with the invariant culture.
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(deviceId, global::System.Globalization.CultureInfo.InvariantCulture)));

                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts both forms, so the relative URL produced from an
                    // empty _baseUrl does not throw here.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns as soon as the headers arrive, leaving the body
                    // on the connection. It must therefore be read before the response is disposed
                    // in the finally below. The same token is later passed to the body reads, so
                    // cancelling it stops either stage.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // Always true in this method, so the finally disposes the response on every
                    // path, including each throw.
                    var disposeResponse_ = true;
                    try
                    {
                        // The dictionary is handed to every SwaggerResponse and ApiException built
                        // below, so callers see all headers of the reply.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // Content headers are copied after the response headers, so a key present
                        // in both ends up with the content header's values. The guard allows for a
                        // reply with no content.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Runs on every reply before the status is examined, so it sees error
                        // responses as well as successful ones.
                        ProcessResponse(client_, response_);

                        // Casting HttpStatusCode to int lets the branches compare plain numbers. A
                        // status the enum does not name still converts, so 418 becomes 418.
                        var status_ = (int)response_.StatusCode;
                        // Only 200 can produce a Device. The body must deserialize to a non-null
                        // object, or the call throws instead of returning.
                        if (status_ == 200)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<Device>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            // A null Object means no Device came out of the body. The raw Text is
                            // kept on the exception so the caller can still see what arrived.
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The returned wrapper carries the status, the merged headers and the
                            // deserialized Device.
                            return new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<Device>(status_, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == 401)
                        {
                            // For 401 the body is read as an ErrorList. The exception then carries
                            // both the parsed list and the raw text.
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                // When no ErrorList comes out of an error body, the plain
                                // ApiException type is thrown instead of ApiException<ErrorList>,
                                // carrying only the raw text.
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The message is fixed per status. A 401 always reads "Authentication
                            // required", whatever the server put in the ErrorList.
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Authentication required", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            // 404 follows the same read, null check and throw as 401 and differs
                            // only in its message.
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("The specified resource was not found", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // A 500 is handled like 401 and 404: an ErrorList is required, and its
                            // absence gives the plain ApiException.
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Internal service error.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Any status not matched above, such as 403 or 422, lands here. The
                            // body is read as a string only when content exists, and otherwise the
                            // exception text is null.
                            var responseText_ = (response_.Content == null) ? null : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            // The status number is built into the message, so a 403 reads "The
                            // HTTP status code of the response was not expected (403)."
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Runs after the return value or exception has been built, so nothing read
                        // from the response is needed once it is disposed.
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
        /// Officer Login request<br/>
        ///This API takes a JSON with officer info detail and send the officer login message to device.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> OfficerLoginAsync(string deviceId, OfficerRequested body)
        {
            // Passes CancellationToken.None, so a call through this overload cannot be cancelled
            // by the caller. It runs until the server answers or the HttpClient's own timeout ends
            // it.
            return await OfficerLoginAsync(deviceId, body, global::System.Threading.CancellationToken.None).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Officer Login request<br/>
        ///This API takes a JSON with officer info detail and send the officer login message to device.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> OfficerLoginAsync(string deviceId, OfficerRequested body, global::System.Threading.CancellationToken cancellationToken)
        {
            // Both arguments are required before anything is sent. An empty deviceId still passes
            // and gives the path "devices//login".
            if (deviceId == null)
                throw new global::System.ArgumentNullException("deviceId");
            
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            // This is the same borrowed client as in GetDeviceAsync. The flag below keeps it
            // undisposed.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The JSON content set on this request is disposed together with it when the block
                // ends.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // Serializes with the class's JsonSerializerSettings, so the field names and
                    // formatting sent on the wire are whatever those settings produce.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    // StringContent encodes the text as UTF-8 and by default labels itself
                    // "text/plain; charset=utf-8".
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    // Replaces that default label, so the request declares "application/json" with
                    // no charset parameter.
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    // Unlike the GET, no Accept header is added. The success branches below never
                    // read a body.
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    if (!string.IsNullOrEmpty(_baseUrl)) urlBuilder_.Append(_baseUrl);
                    urlBuilder_.Append("devices/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(deviceId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // The device segment is followed by "/login", so id 7 under a base of "api/"
                    // gives "api/devices/7/login".
                    urlBuilder_.Append("/login");

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // As in GetDeviceAsync, completing on headers means the body stays on the
                    // connection until it is read or the response is disposed.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    var disposeResponse_ = true;
                    try
                    {
                        // Merged in the same order as in GetDeviceAsync, with content headers last
                        // so they win on a shared key.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // Called before any branch, so every status passes through it.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 303)
                        {
                            var responseText_ = (response_.Content == null) ? string.Empty : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Operation successful", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 400)
                        {
                            // Each of 400, 401, 404, 409 and 500 reads the body as an ErrorList
                            // and throws. None of them returns, so the only normal results of this
                            // method are 200 and 204.
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            // The message is fixed to an invalid officer id for every 400,
                            // whatever detail the ErrorList holds.
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Invalid officer id", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Authentication required", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("The specified resource was not found", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 409)
                        {
                            // 409 is reported with a fixed message tying the refusal to a
                            // recording in progress on the device, regardless of the list's
                            // content.
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Cannot login, recording is in progress", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            // As with the other listed errors, a 500 without an ErrorList becomes
                            // the plain ApiException carrying only the raw text.
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Internal service error.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 200 || status_ == 204)
                        {
                            // Both 200 and 204 return without reading the body. Any content in a
                            // 200 reply is discarded when the response is disposed in the finally.
                            return new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse(status_, headers_);
                        }
                        else
                        {
                            // Statuses outside the list, such as 403 or 422, end here. The status
                            // number goes into the message, and the raw text is null when the
                            // reply has no content.
                            var responseText_ = (response_.Content == null) ? null : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposes the response on every path, whether a value was returned or an
                        // exception thrown.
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
        /// Officer Logout request<br/>
        ///This API takes a JSON with officer info detail and send the officer logout message to device.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> OfficerLogoutAsync(string deviceId, OfficerRequested body)
        {
            // Forwards with CancellationToken.None, the same way the login overload does.
            return await OfficerLogoutAsync(deviceId, body, global::System.Threading.CancellationToken.None).ConfigureAwait(false);
        }
        
        /// <summary>
        /// Officer Logout request<br/>
        ///This API takes a JSON with officer info detail and send the officer logout message to device.
        /// </summary>
        /// <returns>Success</returns>
        /// <exception cref="global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> OfficerLogoutAsync(string deviceId, OfficerRequested body, global::System.Threading.CancellationToken cancellationToken)
        {
            // The same preconditions as login apply. An empty deviceId still passes and gives
            // "devices//logout".
            if (deviceId == null)
                throw new global::System.ArgumentNullException("deviceId");
            
            if (body == null)
                throw new global::System.ArgumentNullException("body");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // Serialization and content labelling match login, so the request differs only
                    // in its final path segment.
                    var json_ = global::Newtonsoft.Json.JsonConvert.SerializeObject(body, JsonSerializerSettings);
                    var content_ = new global::System.Net.Http.StringContent(json_);
                    content_.Headers.ContentType = global::System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
                    request_.Content = content_;
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    if (!string.IsNullOrEmpty(_baseUrl)) urlBuilder_.Append(_baseUrl);
                    urlBuilder_.Append("devices/");
                    urlBuilder_.Append(global::System.Uri.EscapeDataString(ConvertToString(deviceId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    // Id 7 under a base of "api/" gives "api/devices/7/logout".
                    urlBuilder_.Append("/logout");

                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // Completes on headers, so the body must be read before the response is
                    // disposed below.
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

                        // Runs for every status before the branches, as in the other methods.
                        ProcessResponse(client_, response_);
                        
                        var status_ = (int)response_.StatusCode;
                        if (status_ == 303)
                        {
                            var responseText_ = (response_.Content == null) ? string.Empty : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Operation successful", status_, responseText_, headers_, null);
                        }
                        else
                        if (status_ == 400)
                        {
                            // The error table matches login's statuses and messages, except for
                            // 409, whose message names logout.
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Invalid officer id", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 401)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Authentication required", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 404)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("The specified resource was not found", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 409)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Cannot logout, recording is in progress", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 500)
                        {
                            var objectResponse_ = await ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", status_, objectResponse_.Text, headers_, null);
                            }
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Internal service error.", status_, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == 200 || status_ == 204)
                        {
                            // As with login, 200 and 204 return only the status and headers, and
                            // no body is read.
                            return new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse(status_, headers_);
                        }
                        else
                        {
                            // Unlisted statuses end here with the status number in the message and
                            // the raw body text, or null when there is no content.
                            var responseText_ = (response_.Content == null) ? null : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + status_ + ").", status_, responseText_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Runs on every path, so the response is always released after its status
                        // has been handled.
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

        /// <summary>List of Authenticated Officers</summary>
        /// <returns>Success</returns>
        /// <exception cref="global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException">A server side error occurred.</exception>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<LoggedInOfficersInfo>> LoggedInOfficersInfoAsync(string deviceId)
        {
            // Forwards to the overload that takes a CancellationToken, passing None. A list
            // request made through this entry point cannot be cancelled by the caller.
            return await LoggedInOfficersInfoAsync(deviceId, global::System.Threading.CancellationToken.None).ConfigureAwait(false);
        }
    }
}
