/*
 * Value-style key that pairs an incident ID with a dispatch ID, with equality and hashing over
 * both.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using System;
using Cad.Services.Models.Incident;

public class CadIncidentKey : ICadIncidentKey
{
    public CadIncidentKey(string incidentId, string dispatchId)
    {
        IncidentId = incidentId;
        DispatchId = dispatchId;
    }

    public string IncidentId { get; set; }
    public string DispatchId { get; set; }

    protected bool Equals(CadIncidentKey other)
    {
        // Plain string equality on both parts, so two null IDs count as equal.
        return IncidentId == other.IncidentId && DispatchId == other.DispatchId;
    }

    public override bool Equals(object obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // The exact-type check means a subclass instance never equals a base instance, even with
        // the same IDs.
        if (obj.GetType() != GetType()) return false;
        return Equals((CadIncidentKey) obj);
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(IncidentId, DispatchId);
    }

    public override string ToString()
    {
        return $"{nameof(IncidentId)}: {IncidentId}, {nameof(DispatchId)}: {DispatchId}";
    }
}
