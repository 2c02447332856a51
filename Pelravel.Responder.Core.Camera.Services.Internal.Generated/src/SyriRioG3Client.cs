/*
 * Wraps four gateway operations as async HTTP calls: starting a diagnostic capture on a device,
 * listing a device's cameras, reading one camera's attributes and sending new camera settings.
 * Each full method follows the same path: check the ids for null, build a path from the base URL
 * and the escaped ids, send on the shared HTTP client, merge response and content headers into one
 * dictionary, pass the response to ProcessResponse, then branch on the status code. The expected
 * success status returns a SwaggerResponse with the status, the headers and, where the operation
 * has one, the deserialized body. Every other status ends in an ApiException. The overloads
 * without a token forward with CancellationToken.None.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3
{
    using System = global::System;

    /// <summary>
    /// A client definition for the SyriRio G3 server API server. This document contains the interface for the server
    /// </summary>
    public partial class SyriRioG3Client : global::Pelravel.Responder.Core.GatewayClients.Base.BaseClient, ISyriRioG3Client
    {
        /// <summary>
        /// Init Diagnostic Dump
        /// Start a state capture of the Camera Extension
        /// </summary>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse> InitDiagnosticDumpAsync(string deviceId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Null is rejected before any request is built, so a missing id never causes network
            // traffic; the exception names the parameter so callers can tell which argument was
            // absent.
            if (deviceId == null)
                throw new global::System.ArgumentNullException("deviceId");

            // The client comes from the _httpClient field and is reused across calls;
            // disposeClient_ is set to false and never changed, so the outer finally never
            // disposes the client and later calls can still use it.
            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                // The using block disposes the request message, and with it the content attached
                // to it, once the response branch has returned or thrown.
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // The POST carries an empty body declared as UTF-8 JSON, so the request still
                    // sends a Content-Type header even though no data is posted.
                    request_.Content = new global::System.Net.Http.StringContent(string.Empty, global::System.Text.Encoding.UTF8, "application/json");
                    request_.Method = new global::System.Net.Http.HttpMethod("POST");

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    // The base URL is prepended only when it is set, and no separator is inserted
                    // between it and "devices/", so a non-empty _baseUrl must end with "/"; a base
                    // ending in "api" would produce "apidevices/...".
                    if (!string.IsNullOrEmpty(_baseUrl)) urlBuilder_.Append(_baseUrl);
                    // Operation Path: "devices/{deviceId}/diagnostics"
                    urlBuilder_.Append("devices/");
                    // The id is escaped as one path segment: for deviceId "cam 7/a" the appended
                    // text is "cam%207%2Fa", giving "devices/cam%207%2Fa/diagnostics", so reserved
                    // characters cannot add segments or a query string.
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(deviceId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/diagnostics");
                    var url_ = urlBuilder_.ToString();
                    // RelativeOrAbsolute accepts both forms: with a base URL the result is
                    // absolute, and with an empty _baseUrl it stays relative, so HttpClient
                    // resolves it against its BaseAddress.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // ResponseHeadersRead returns as soon as the headers arrive and leaves the
                    // body unread on the connection, which is why the response must be disposed in
                    // the finally below even when a branch throws.
                    var response_ = await client_.SendAsync(request_, global::System.Net.Http.HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
                    // disposeResponse_ is never cleared in this method, so the response is
                    // disposed on every path, including after the success return.
                    var disposeResponse_ = true;
                    try
                    {
                        // Response headers are copied first and content headers second, so when
                        // both carry the same name the content header's values replace the earlier
                        // entry; the merged dictionary goes into every result and every exception.
                        var headers_ = new global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.IEnumerable<string>>();
                        foreach (var item_ in response_.Headers)
                            headers_[item_.Key] = item_.Value;
                        // The null checks cover a response with no content object, in which case
                        // only the response headers are kept.
                        if (response_.Content != null && response_.Content.Headers != null)
                        {
                            foreach (var item_ in response_.Content.Headers)
                                headers_[item_.Key] = item_.Value;
                        }

                        // ProcessResponse runs after the headers are gathered and before the
                        // status is inspected, so whatever it does applies to success and error
                        // replies alike.
                        ProcessResponse(client_, response_);

                        // The numeric status is compared as text; for example
                        // HttpStatusCode.NoContent casts to 204 and becomes "204".
                        var status_ = ((int)response_.StatusCode).ToString();
                        // Only 204 counts as success here, and because the operation returns no
                        // body the result holds just the status and the headers; any other 2xx,
                        // such as 200, falls to the final else and throws.
                        if (status_ == "204")
                        {
                            return new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse((int)response_.StatusCode, headers_);
                        }
                        else
                        if (status_ == "400")
                        {
                            // Each listed error status reads the body as an ErrorList; if that
                            // yields null, an untyped ApiException carrying the raw text is thrown
                            // instead, so a handler that catches only ApiException<ErrorList> will
                            // not see that case.
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            // The typed exception carries the status, the raw text, the merged
                            // headers and the parsed ErrorList, so handlers can read the server's
                            // error entries without parsing the text again.
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Bad Request", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "401")
                        {
                            // 401 follows the same two-step pattern as 400: parse the ErrorList,
                            // fall back to an untyped exception on null, otherwise throw the typed
                            // one; only the message differs.
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Authentication required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("The specified resource was not found", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            // 500 is handled like the other listed errors, so a server failure
                            // still reaches the caller as ApiException<ErrorList> whenever the
                            // body parses.
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Internal service error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "503")
                        {
                            // 503 has its own message for this operation: the server refuses a new
                            // capture while an earlier one is still running, which lets a caller
                            // tell this refusal apart from the other error statuses.
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Cannot start a state capture - previous one in progress.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Any other status reads the body as plain text when content exists
                            // and throws an untyped ApiException whose message embeds the number;
                            // a 502 reply gives "The HTTP status code of the response was not
                            // expected (502).".
                            var responseData_ = response_.Content == null ? null : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposing here releases the streamed body and its connection even when a
                        // branch threw before the body was read.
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
        /// List Cameras
        /// List the Cameras in a Device
        /// </summary>
        /// <returns>
        /// A response containing the List of Cameras
        /// </returns>
        public virtual global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CameraList>> GetCamerasAsync(string deviceId)
        {
            // Passing CancellationToken.None means the caller cannot cancel this call; it ends
            // only when the request completes or fails, or when the HTTP client's own timeout
            // expires.
            return GetCamerasAsync(deviceId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// List Cameras
        /// List the Cameras in a Device
        /// </summary>
        /// <returns>
        /// A response containing the List of Cameras
        /// </returns>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CameraList>> GetCamerasAsync(string deviceId, global::System.Threading.CancellationToken cancellationToken)
        {
            // The id is required because it forms the middle path segment; a null id throws here
            // before any request exists.
            if (deviceId == null)
                throw new global::System.ArgumentNullException("deviceId");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    // A GET sends no body, so no content is attached, unlike the diagnostics POST
                    // which sets an empty JSON body.
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // The Accept header asks for JSON, the format that ReadObjectResponseAsync is
                    // then asked to turn into a CameraList or an ErrorList.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    if (!string.IsNullOrEmpty(_baseUrl)) urlBuilder_.Append(_baseUrl);
                    // Operation Path: "devices/{deviceId}/cameras"
                    urlBuilder_.Append("devices/");
                    // The path is joined as in InitDiagnosticDumpAsync; deviceId "d1" yields
                    // "devices/d1/cameras" after the base URL.
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(deviceId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/cameras");
                    var url_ = urlBuilder_.ToString();
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

                    // As above, only the headers have been read when this returns; the body is
                    // read only inside the status branch that needs it.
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

                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // 200 is the only success status, and the body must deserialize to a
                        // non-null CameraList; otherwise an untyped ApiException is thrown even
                        // though the status itself was a success.
                        if (status_ == "200")
                        {
                            var objectResponse_ = await this.ReadObjectResponseAsync<CameraList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            // The result wraps the status, the merged headers and the CameraList
                            // object itself.
                            return new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CameraList>((int)response_.StatusCode, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == "401")
                        {
                            // Unlike InitDiagnosticDumpAsync, this method has no 400 or 503
                            // branch; error parsing starts at 401.
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Authentication required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("The specified resource was not found", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Internal service error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // Here the fallback also covers 400 and 503, which arrive as an
                            // untyped ApiException holding the raw body text rather than an
                            // ApiException<ErrorList>.
                            var responseData_ = response_.Content == null ? null : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // The response is disposed on every path, whether a CameraList was
                        // returned or an exception was thrown.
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
        /// Get Camera
        /// Get attributes of a Camera
        /// </summary>
        /// <returns>
        /// A response containing the Camera's Attributes
        /// </returns>
        public virtual global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CameraGET_attributes>> GetCameraAsync(string deviceId, string cameraId)
        {
            // Forwards with CancellationToken.None; both ids are still checked for null by the
            // overload it calls.
            return GetCameraAsync(deviceId, cameraId, global::System.Threading.CancellationToken.None);
        }

        /// <summary>
        /// Get Camera
        /// Get attributes of a Camera
        /// </summary>
        /// <returns>
        /// A response containing the Camera's Attributes
        /// </returns>
        public virtual async global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CameraGET_attributes>> GetCameraAsync(string deviceId, string cameraId, global::System.Threading.CancellationToken cancellationToken)
        {
            // Both ids are checked before any request is built, deviceId first, so when both are
            // null the exception names deviceId.
            if (deviceId == null)
                throw new global::System.ArgumentNullException("deviceId");

            if (cameraId == null)
                throw new global::System.ArgumentNullException("cameraId");

            var client_ = _httpClient;
            var disposeClient_ = false;
            try
            {
                using (var request_ = new global::System.Net.Http.HttpRequestMessage())
                {
                    request_.Method = new global::System.Net.Http.HttpMethod("GET");
                    // JSON is requested because both the success body and the error bodies are
                    // read as JSON objects.
                    request_.Headers.Accept.Add(global::System.Net.Http.Headers.MediaTypeWithQualityHeaderValue.Parse("application/json"));

                    var urlBuilder_ = new global::System.Text.StringBuilder();
                    if (!string.IsNullOrEmpty(_baseUrl)) urlBuilder_.Append(_baseUrl);
                    // Operation Path: "devices/{deviceId}/cameras/{cameraId}"
                    urlBuilder_.Append("devices/");
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(deviceId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    urlBuilder_.Append("/cameras/");
                    // cameraId is escaped on its own, so deviceId "d1" with cameraId "c/2" gives
                    // "devices/d1/cameras/c%2F2", and the slash cannot become an extra path
                    // segment.
                    urlBuilder_.Append(System.Uri.EscapeDataString(ConvertToString(cameraId, global::System.Globalization.CultureInfo.InvariantCulture)));
                    var url_ = urlBuilder_.ToString();
                    // The same rule applies as above: the URI is absolute when a base URL is set
                    // and relative to the client's BaseAddress when it is not.
                    request_.RequestUri = new global::System.Uri(url_, global::System.UriKind.RelativeOrAbsolute);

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

                        ProcessResponse(client_, response_);

                        var status_ = ((int)response_.StatusCode).ToString();
                        // A 200 reply returns the CameraGET_attributes body; if it deserializes to
                        // null, an untyped ApiException with status 200 is thrown instead of a
                        // result.
                        if (status_ == "200")
                        {
                            var objectResponse_ = await this.ReadObjectResponseAsync<CameraGET_attributes>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            // The result carries the status, the merged headers and the parsed
                            // attributes object.
                            return new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CameraGET_attributes>((int)response_.StatusCode, headers_, objectResponse_.Object);
                        }
                        else
                        if (status_ == "401")
                        {
                            // The error branches mirror GetCamerasAsync: 401, 404 and 500 parse an
                            // ErrorList, while 400 and 503 have no branch and go to the fallback.
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Authentication required", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "404")
                        {
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("The specified resource was not found", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        if (status_ == "500")
                        {
                            var objectResponse_ = await this.ReadObjectResponseAsync<ErrorList>(response_, headers_, cancellationToken).ConfigureAwait(false);
                            if (objectResponse_.Object == null)
                            {
                                throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("Response was null which was not expected.", (int)response_.StatusCode, objectResponse_.Text, headers_, null);
                            }

                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException<ErrorList>("Internal service error.", (int)response_.StatusCode, objectResponse_.Text, headers_, objectResponse_.Object, null);
                        }
                        else
                        {
                            // The fallback keeps the raw body text, so for statuses without a
                            // branch the server's reply can still be inspected through the
                            // exception.
                            var responseData_ = response_.Content == null ? null : await ReadAsStringAsync(response_.Content, cancellationToken).ConfigureAwait(false);
                            throw new global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.ApiException("The HTTP status code of the response was not expected (" + (int)response_.StatusCode + ").", (int)response_.StatusCode, responseData_, headers_, null);
                        }
                    }
                    finally
                    {
                        // Disposal here returns the connection once the attributes have been read
                        // or an exception has been raised.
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
        /// Update Camera
        /// Update Camera settings
        /// </summary>
        /// <returns>
        /// A response indicating that the Camera's Settings were updated successfully
        /// </returns>
        public virtual global::System.Threading.Tasks.Task<global::Pelravel.Responder.Infrastructure.Comms.GatewayResponse.SwaggerResponse<CameraGET_attributes>> PutCameraAsync(string deviceId, string cameraId, CameraPUT_attributes body)
        {
            // Forwards to the overload that also takes a token, passing CancellationToken.None;
            // the settings go in as CameraPUT_attributes, while the result is typed with
            // CameraGET_attributes, the same attribute shape that GetCameraAsync returns.
            return PutCameraAsync(deviceId, cameraId, body, global::System.Threading.CancellationToken.None);
        }
    }
}
