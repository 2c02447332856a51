/*
 * Writes trace-level log entries with full request and response details: HTTP version, headers,
 * content type, the body when it is text, and the body again as formatted JSON when it is JSON.
 * When trace logging is off, the request passes straight through. LoggableMessage copies the
 * headers when it is built, ReadContentAsync reads the body, and AddProperties puts everything on
 * a log scope in which the virtual LogRequestDetails and LogResponseDetails write their entries.
 * Failures while building these entries are trace-logged and swallowed, but failures of the send
 * itself propagate.
 */
using System.Diagnostics;
using System.Net.Http.Headers;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Json;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

/// <summary>
/// This handler should be added first to the http client pipeline so it is only called once for the complete pipeline
/// </summary>
public class TraceLoggingDelegatingHttpHandler : DelegatingHandler
{
    public TraceLoggingDelegatingHttpHandler(
        ILogger<TraceLoggingDelegatingHttpHandler> logger,
        string? defaultContentType = null)
    {
        _logger = logger;
        // Used as the media type when a message has no Content-Type header. When it is null,
        // bodies without a declared type are never read.
        _defaultContentType = defaultContentType;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (!ShouldLog)
        {
            return await base.SendAsync(request, cancellationToken);
        }

        try
        {
            var loggableRequest = new LoggableRequestMessage(_logger, request, _defaultContentType);
            await loggableRequest.ReadContentAsync(cancellationToken);

            // The scope wraps only the details entry, so these properties attach to that entry and
            // nothing else.
            using (_logger.NewScope(scope =>
                   {
                       loggableRequest.AddProperties(scope);
                   }))
            {
                LogRequestDetails();
            }
        }
        catch (Exception e)
        {
            _logger.LogTrace(e, "Error trace logging request message details");
        }

        // time the request from here in case of earlier delegating handlers that add processing time
        var stopwatch = Stopwatch.StartNew();

        // This call is outside any try, so a failed send propagates and no response entry is
        // written.
        var response = await base.SendAsync(request, cancellationToken);

        stopwatch.Stop();

        try
        {
            var loggableResponse = new LoggableResponseMessage(_logger, response, _defaultContentType);
            await loggableResponse.ReadContentAsync(cancellationToken);

            using (_logger.NewScope(scope =>
                   {
                       loggableResponse.AddProperties(scope);
                   }))
            {
                LogResponseDetails(stopwatch.Elapsed);
            }
        }
        catch (Exception e)
        {
            _logger.LogTrace(e, "Error trace logging response message details");
        }

        return response;
    }

    // for derived classes to add customised logging, e.g. conditional suppressing or jsonising content details
    protected virtual void LogRequestDetails()
    {
        _logger.LogTrace("Http request message details");
    }

    protected virtual void LogResponseDetails(TimeSpan elapsedTime)
    {
        // TimeSpan.ToString gives, for example, "00:00:01.2500000" for 1.25 seconds.
        _logger.LogTrace("Http response message details, request duration {requestDuration}", elapsedTime.ToString());
    }

    private bool ShouldLog
    {
        get { return _logger.IsEnabled(LogLevel.Trace); }
    }


    /// <summary>
    /// Takes a snapshot of one HTTP message for logging. Headers are copied when it is built, so
    /// headers that inner handlers add later, during the base send, don't appear in the request
    /// entry.
    /// </summary>
    private class LoggableMessage
    {
        protected LoggableMessage(
            ILogger logger,
            HttpContent? content,
            HttpHeaders? messageHeaders,
            Version httpVersion,
            string? defaultContentType)
        {
            _logger = logger;
            _content = content;
            _messageHeaders = ToDictionary(messageHeaders);
            _contentHeaders = ToDictionary(content?.Headers);
            _httpVersion = httpVersion;
            // Only the media type is kept, so "application/json; charset=utf-8" is stored as
            // "application/json".
            _contentType = content?.Headers.ContentType?.MediaType;
            _defaultContentType = defaultContentType;
        }

        public async Task ReadContentAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Trace: a response with no Content-Type and a default of "application/json" is
                // read and formatted. With no default, it is skipped.
                var contentType = _contentType ?? _defaultContentType;
                if (_content != null
                    && contentType != null
                    && IsTextContentType(contentType))
                {
                    _contentString = await _content.ReadAsStringAsync(cancellationToken);
                    if (IsJsonContentType(contentType))
                    {
                        _contentJson = JsonTextUtils.TryToFormattedJson(_contentString);
                    }
                }
            }
            catch (Exception e)
            {
                // An error here leaves whatever was already read. The string may be set while the
                // JSON form stays null.
                _logger.LogTrace(e, "Unable to read content string");
            }
        }

        /// <summary>
        /// Only JSON, any "text/" type and "application/xhtml+xml" are read. Others, such as
        /// "application/octet-stream" or "application/xml", are never read.
        /// </summary>
        private bool IsTextContentType(string contentType)
        {
            return IsJsonContentType(contentType) ||
                   contentType.StartsWith("text/", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(contentType, "application/xhtml+xml", StringComparison.OrdinalIgnoreCase);
        }

        private bool IsJsonContentType(string contentType)
        {
            return string.Equals(contentType, "application/json", StringComparison.OrdinalIgnoreCase) ||
                   string.Equals(contentType, "text/json", StringComparison.OrdinalIgnoreCase);
        }

        private Dictionary<string, object> ToDictionary(HttpHeaders? headers)
        {
            var dictionary = new Dictionary<string, object>();
            // A header with one value is stored as a plain string and a header with several values
            // as a list. For example, two Accept values become a two-item list.
            foreach (var header in headers.ToNonNull())
            {
                var key = header.Key;
                var values = header.Value.ToNonNull().ToList();
                // return a list rather than an array so serialised output looks more natural in e.g. json
                object value = values.Count == 1 ? values.First() : values;
                dictionary.Add(key, value);
            }

            return dictionary;
        }

        /// <summary>
        /// Subclasses call this first and then add their own start or end markers.
        /// </summary>
        public virtual void AddProperties(ILogScope scope)
        {
            scope.AddProperty("httpVersion", _httpVersion);
            scope.AddProperty("httpMessageHeaders", _messageHeaders);
            scope.AddProperty("httpContentType", _contentType);
            scope.AddProperty("httpContentHeaders", _contentHeaders);
            scope.AddProperty("httpContentString", _contentString);
            scope.AddProperty("httpContentJson", _contentJson);
        }

        private readonly ILogger _logger;
        private readonly HttpContent? _content;
        private readonly string? _contentType;
        private readonly string? _defaultContentType;
        private string? _contentString;
        private string? _contentJson;
        private readonly Dictionary<string, object> _messageHeaders;
        private readonly Dictionary<string, object> _contentHeaders;
        private readonly Version _httpVersion;
    }


    private class LoggableRequestMessage : LoggableMessage
    {
        public LoggableRequestMessage(
            ILogger logger,
            HttpRequestMessage request,
            string? defaultContentType)
            : base(logger, request.Content, request.Headers, request.Version, defaultContentType)
        {
            _request = request;
        }


        public override void AddProperties(ILogScope scope)
        {
            base.AddProperties(scope);

            scope.AddProperty("httpVersionPolicy", _request.VersionPolicy);
            scope.StartOperationDetails();
        }

        private readonly HttpRequestMessage _request;
    }


    private class LoggableResponseMessage : LoggableMessage
    {
        public LoggableResponseMessage(
            ILogger logger,
            HttpResponseMessage response,
            string? defaultContentType)
            : base(logger, response.Content, response.Headers, response.Version, defaultContentType)
        {
            _response = response;
        }


        /// <summary>
        /// Response properties are added after the shared ones and the end-of-operation details.
        /// </summary>
        public override void AddProperties(ILogScope scope)
        {
            base.AddProperties(scope);
            scope.EndOperationDetails();
            scope.HttpResponse(_response);
        }

        private readonly HttpResponseMessage _response;
    }


    private readonly ILogger<TraceLoggingDelegatingHttpHandler> _logger;
    private string? _defaultContentType;
}
