/*
 * Reads CAD-specific values out of a change notice's additional properties by fixed key names. The
 * methods are declared inside a C# extension block, so they are called as instance methods on
 * ChangeDetails. Each accessor returns null when its key is absent.
 */
using Pelravel.Responder.Core.Distribution.Change;
using System.Text.Json;

namespace Pelravel.Responder.App.Services.Internal.Cad.Distribution
{
    public static class CadDistributionChangeExtensions
    {
        /// <summary>
        /// Every member in this block can be called as change.GetX() on any ChangeDetails value.
        /// </summary>
        extension(Pelravel.Responder.Core.Distribution.Change.ChangeDetails change)
        {
            public string? GetSessionId()
            {
                return change.GetAdditionalPropertyString("sessionId");
            }

            public string? GetSessionStatus()
            {
                return change.GetAdditionalPropertyString("sessionStatus");
            }

            public string? GetCorrelationId()
            {
                return change.GetAdditionalPropertyString("correlationId");
            }

            // Reads the "unitKey" property, not a property named after the method.
            public string? GetUnitId()
            {
                return change.GetAdditionalPropertyString("unitKey");
            }

            public string? GetErrorCode()
            {
                return change.GetAdditionalPropertyString("errorCode");
            }

            // Always returns a new key, even when both strings are null, so callers never receive
            // null despite the nullable return type. For example, a notice with incidentKey "A"
            // and no dispatchKey yields a key of ("A", null).
            public Pelravel.Responder.Core.DataModel.Services.Cad.CadIncidentKey? GetIncidentKey()
            {
                var incidentKey = change.GetAdditionalPropertyString("incidentKey");
                var dispatchKey = change.GetAdditionalPropertyString("dispatchKey");
                return new Pelravel.Responder.Core.DataModel.Services.Cad.CadIncidentKey(incidentKey, dispatchKey);
            }

            public string? GetMessage()
            {
                return change.GetAdditionalPropertyString("message");
            }
        }
    }
}
