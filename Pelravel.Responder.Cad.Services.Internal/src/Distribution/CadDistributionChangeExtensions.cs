/*
 * Reads named string values from a change's additional properties, giving typed accessors for the
 * CAD processors. Each key is a fixed string, so renaming a key changes what every caller reads.
 */
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

public static class CadDistributionChangeExtensions
{
    public static string GetSessionId(this ChangeDetails change)
    {
        return change.GetAdditionalPropertyString("sessionId");
    }

    public static string GetSessionStatus(this ChangeDetails change)
    {
        return change.GetAdditionalPropertyString("sessionStatus");
    }

    public static string GetCorrelationId(this ChangeDetails change)
    {
        return change.GetAdditionalPropertyString("correlationId");
    }

    /// <summary>
    /// The key differs from the method name: the unit id is read from the "unitKey" property.
    /// </summary>
    public static string GetUnitId(this ChangeDetails change)
    {
        return change.GetAdditionalPropertyString("unitKey");
    }

    /// <summary>
    /// Builds the key from two properties, passing the "incidentKey" value first and the
    /// "dispatchKey" value second; swapping them would build a different key.
    /// </summary>
    public static CadIncidentKey GetIncidentKey(this ChangeDetails change)
    {
        return new CadIncidentKey(
            change.GetAdditionalPropertyString("incidentKey"),
            change.GetAdditionalPropertyString("dispatchKey"));
    }

    public static string GetMessage(this ChangeDetails change)
    {
        return change.GetAdditionalPropertyString("message");
    }
}
