/*
 * Reads the caseNumber string from an incident record form's JSON data. It returns null when the
 * form is not any incident record, or when its data is not a JToken.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Utils;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class IncidentRecordExtensions
{
    public static string? GetCaseNumber(this Form formDto)
    {
        if (!formDto.IsAnyIncidentRecord()) return null;

        if (formDto.Data is not JToken dataToken) return null;

        // On a JSON object that has no caseNumber key, this yields null.
        return dataToken.Value<string>("caseNumber");
    }
}
