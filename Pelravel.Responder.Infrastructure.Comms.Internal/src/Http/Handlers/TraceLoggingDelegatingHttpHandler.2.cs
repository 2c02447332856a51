/*
 * Writes trace-level log entries for each request and response, with the full headers, any text
 * body, and the time the inner handlers took. Nothing is captured unless Trace is enabled on the
 * logger. Each nested LoggableMessage snapshots the headers when it is built, reads the body in
 * ReadContentAsync, and adds everything to a scope in AddProperties, so they are used in that
 * order. The request subclass adds start-of-operation details and the response subclass adds
 * end-of-operation details.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers
{
    public class TraceLoggingDelegatingHttpHandler : DelegatingHandler
    {
        private readonly ILogger<TraceLoggingDelegatingHttpHandler> _logger;

        public TraceLoggingDelegatingHttpHandler(ILogger<TraceLoggingDelegatingHttpHandler> logger)
        {
            _logger = logger;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Checked on each request, so turning Trace on or off takes effect on the next call.
            if (ShouldLog)
            {
                // Logging failures are caught and logged at trace level so that they never stop
                // the request from being sent.
                try
                {
                    var loggableRequest = new LoggableRequestMessage(_logger, request);
                    // The body is read before sending, and ReadAsStringAsync buffers it, so the
                    // inner handlers can still send it afterwards.
                    await loggableRequest.ReadContentAsync(cancellationToken);
                    using (_logger.NewScope(scope => loggableRequest.AddProperties(scope)))
                    {
                        _logger.LogTrace("Http request message details");
                    }
                }
                catch (Exception e)
                {
                    _logger.LogTrace(e, "Error trace logging request message details");
                }

                // Only the inner handlers are timed, so request logging does not inflate the
                // duration.
                var stopwatch = Stopwatch.StartNew();
                // Exceptions from the inner handlers are not caught here and propagate without a
                // response log entry.
                HttpResponseMessage response = await base.SendAsync(request, cancellationToken);
                stopwatch.Stop();

                try
                {
                    var loggableResponse = new LoggableResponseMessage(_logger, response);
                    await loggableResponse.ReadContentAsync(cancellationToken);
                    using (_logger.NewScope(scope => loggableResponse.AddProperties(scope)))
                    {
                        // TimeSpan.ToString uses the constant format, so 1.25 seconds logs as
                        // "00:00:01.2500000".
                        _logger.LogTrace("Http response message details, request duration {requestDuration}", stopwatch.Elapsed.ToString());
                    }
                }
                catch (Exception e)
                {
                    _logger.LogTrace(e, "Error trace logging response message details");
                }

                return response;
            }

            return await base.SendAsync(request, cancellationToken);
        }

        private bool ShouldLog => _logger.IsEnabled(LogLevel.Trace);

        private class LoggableMessage
        {
            private readonly ILogger _logger;
            private readonly HttpContent _content;
            /// <summary>
            /// Holds the media type without parameters, so "application/json; charset=utf-8" is
            /// stored as "application/json".
            /// </summary>
            private readonly string _contentType;
            /// <summary>
            /// Both stay null when the body is not text or cannot be read, and those nulls are
            /// still added as properties.
            /// </summary>
            private string _contentString;
            private string _contentJson;

            private readonly Dictionary<string, object> _messageHeaders;
            private readonly Dictionary<string, object> _contentHeaders;

            private readonly Version _httpVersion;

            protected LoggableMessage(ILogger logger, HttpContent content, HttpHeaders messageHeaders, Version httpVersion)
            {
                _logger = logger;
                _content = content;
                _messageHeaders = ToDictionary(messageHeaders);
                // A message without content passes null here and leaves the content type null,
                // which skips reading the body.
                _contentHeaders = ToDictionary(content?.Headers);
                _httpVersion = httpVersion;

                _contentType = content?.Headers.ContentType?.MediaType;
            }

            public async Task ReadContentAsync(CancellationToken cancellationToken)
            {
                try
                {
                    // Binary types such as "image/png" are never read, so their bodies are not
                    // pulled in for logging.
                    if (_contentType is not null && IsTextContentType(_contentType))
                    {
                        _contentString = await _content.ReadAsStringAsync(cancellationToken);
                        if (IsJsonContentType(_contentType))
                        {
                            _contentJson = JsonTextUtils.TryToFormattedJson(_contentString);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A read failure leaves both content fields unset and is logged instead of
                    // thrown.
                    _logger.LogTrace(e, "Unable to read content string");
                }
            }

            private bool IsTextContentType(string contentType)
            {
                return IsJsonContentType(contentType)
                    || contentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(contentType, "application/xhtml+xml", StringComparison.OrdinalIgnoreCase);
            }

            private bool IsJsonContentType(string contentType)
            {
                // Only these two exact media types count as JSON, ignoring case, so a suffix type
                // like "application/problem+json" does not.
                return string.Equals(contentType, "application/json", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(contentType, "text/json", StringComparison.OrdinalIgnoreCase);
            }

            private Dictionary<string, object> ToDictionary(HttpHeaders headers)
            {
                var result = new Dictionary<string, object>();
                foreach (var header in headers.ToNonNull())
                {
                    string key = header.Key;
                    var values = header.Value.ToNonNull().ToList();
                    // A header with one value is stored as that string, and a header with several
                    // values, such as two Accept values, is stored as a list of them.
                    object value = values.Count == 1 ? values.First() : values;
                    result.Add(key, value);
                }

                return result;
            }

            public virtual void AddProperties(ILogScope scope)
            {
                scope.AddProperty("httpVersion", _httpVersion);
                scope.AddProperty("httpMessageHeaders", _messageHeaders);
                scope.AddProperty("httpContentType", _contentType);
                scope.AddProperty("httpContentHeaders", _contentHeaders);
                scope.AddProperty("httpContentString", _contentString);
                scope.AddProperty("httpContentJson", _contentJson);
            }
        }

        private class LoggableRequestMessage : LoggableMessage
        {
            private readonly HttpRequestMessage _request;

            public LoggableRequestMessage(ILogger logger, HttpRequestMessage request) : base(logger, request.Content, request.Headers, request.Version)
            {
                _request = request;
            }

            public override void AddProperties(ILogScope scope)
            {
                base.AddProperties(scope);
                // VersionPolicy exists only on requests, and StartOperationDetails is called after
                // all other properties have been added.
                scope.AddProperty("httpVersionPolicy", _request.VersionPolicy);
                scope.StartOperationDetails();
            }
        }

        private class LoggableResponseMessage : LoggableMessage
        {
            private readonly HttpResponseMessage _response;

            public LoggableResponseMessage(ILogger logger, HttpResponseMessage response) : base(logger, response.Content, response.Headers, response.Version)
            {
                _response = response;
            }

            public override void AddProperties(ILogScope scope)
            {
                base.AddProperties(scope);
                // Response scopes call EndOperationDetails and add the response through the same
                // HttpResponse extension that the logging handler uses.
                scope.EndOperationDetails();
                scope.HttpResponse(_response);
            }
        }
    }
}
