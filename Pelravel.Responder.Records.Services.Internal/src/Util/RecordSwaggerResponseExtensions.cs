/*
 * Reads the additionalResults header of a gateway response as a boolean, using the first value of
 * the header when it is present.
 */
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class RecordSwaggerResponseExtensions
{
    #region Headers

    public static bool GetAdditionalResults(this SwaggerResponse response)
    {
        return ParseBoolean(response.GetHeaderValue("additionalResults"));

        // A missing header, text that cannot be parsed, or "false" all give false. bool.TryParse
        // accepts "true" in any letter case.
        bool ParseBoolean(string? s) => bool.TryParse(s, out var value) && value;
    }

    private static IEnumerable<string> GetHeaderValues(this SwaggerResponse response, string header)
    {
        // A missing header gives an empty sequence, so FirstOrDefault in GetHeaderValue returns
        // null.
        return response.Headers.TryGetValue(header, out var value) ?
            value :
            Enumerable.Empty<string>();
    }

    private static string? GetHeaderValue(this SwaggerResponse response, string header)
    {
        return response.GetHeaderValues(header).FirstOrDefault();
    }

    #endregion
}
