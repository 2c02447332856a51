/*
 * Reads the "additionalResults" response header as a boolean, looking only at the header's first
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class RecordSwaggerResponseExtensions
{
    public static bool GetAdditionalResults(this SwaggerResponse response) =>
        ParseBoolean(response.GetHeaderValue("additionalResults"));

    /// <summary>
    /// A missing header, null or unparsable text gives false; bool.TryParse ignores case, so "True"
    /// and "true" both give true.
    /// </summary>
    private static bool ParseBoolean(string? s) => bool.TryParse(s, out var val) && val;

    /// <summary>
    /// An absent header yields an empty sequence, so FirstOrDefault then returns null.
    /// </summary>
    private static IEnumerable<string> GetHeaderValues(this SwaggerResponse response, string header) =>
        response.Headers.TryGetValue(header, out var values) ? values : [];

    private static string? GetHeaderValue(this SwaggerResponse response, string header) =>
        response.GetHeaderValues(header).FirstOrDefault();
}
