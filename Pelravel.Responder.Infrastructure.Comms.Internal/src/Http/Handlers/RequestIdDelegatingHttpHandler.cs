/*
 * Makes sure every request carries exactly one correlation id header, and puts that id into the
 * log scope for inner handlers. A request without the header gets a new GUID. A request that
 * already has the header is treated as a resend, and its id gains a counter suffix: a bare
 * 36-character GUID becomes "guid-1", and "guid-1" becomes "guid-2". If the existing value can't
 * be incremented, a fresh GUID replaces it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Http.Handlers;

public class RequestIdDelegatingHttpHandler : DelegatingHandler
{
    public static readonly string _xPelravelCorrelationId = "x-pelravel-correlation-id";

    public RequestIdDelegatingHttpHandler(
        ILogger<RequestIdDelegatingHttpHandler> logger)
    {
        _logger = logger;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (!request.Headers.TryGetValues(_xPelravelCorrelationId, out var values))
        {
            AddNewClientId(request);
        }
        else
        {
            var list = values.ToList();
            // The header has already been removed when this returns false, so AddNewClientId
            // doesn't end up with two values.
            if (!RemoveGuidAndTryIncrement(request, list))
            {
                AddNewClientId(request);
            }
        }

        // At this point the header always holds exactly one value.
        var requestId = request.Headers.GetValues(_xPelravelCorrelationId).First();
        using var _ = _logger.NewScope(s => s.RequestId(requestId));

        return await base.SendAsync(request, cancellationToken);
    }

    private void AddNewClientId(HttpRequestMessage request)
    {
        request.Headers.Add(_xPelravelCorrelationId, Guid.NewGuid().ToString());
    }

    private bool RemoveGuidAndTryIncrement(HttpRequestMessage request, ICollection<string> header)
    {
        request.Headers.Remove(_xPelravelCorrelationId);
        // When the header holds several values, only the first is kept and incremented.
        var value = header.First();

        bool result;

        if (FirstRetry(value))
        {
            value += "-1";
            request.Headers.Add(_xPelravelCorrelationId, value);
            result = true;
        }
        else
        {
            result = TryIncrement(request, value);
        }

        return result;
    }

    private bool FirstRetry(string headerValue)
    {
        // Any value of exactly 36 characters counts as a bare GUID in its hyphenated form, with no
        // counter yet.
        return headerValue.Length == 36; // Guid length
    }

    private bool TryIncrement(HttpRequestMessage request, string headerValue)
    {
        var result = false;
        // Trace: for "…-3" the text after the last hyphen is "3", which parses to 3 and gives
        // "…-4". A trailing hyphen, a value with no hyphen, or text that doesn't parse or
        // overflows int returns false.
        var hyphenIndex = headerValue.LastIndexOf('-');
        if (hyphenIndex >= 0 && hyphenIndex < headerValue.Length - 1)
        {
            var value = headerValue[(hyphenIndex + 1)..];
            try
            {
                var next = int.Parse(value) + 1;
                var newClientId = headerValue[..hyphenIndex] + "-" + next;
                request.Headers.Add(_xPelravelCorrelationId, newClientId);
                result = true;
            }
            catch
            {
                result = false;
            }
        }

        return result;
    }

    private readonly ILogger<RequestIdDelegatingHttpHandler> _logger;
}
