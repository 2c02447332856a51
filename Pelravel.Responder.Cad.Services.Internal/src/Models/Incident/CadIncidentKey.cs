/*
 * Identifies an incident by its incident id and dispatch id together, with value equality over
 * both strings.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadIncidentKey : ICadIncidentKey
{
    public CadIncidentKey(string incidentId, string dispatchId)
    {
        IncidentId = incidentId;
        DispatchId = dispatchId;
    }

    public string IncidentId { get; init; }
    public string DispatchId { get; init; }

    protected bool Equals(CadIncidentKey other)
    {
        return IncidentId == other.IncidentId && DispatchId == other.DispatchId;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // An exact type match is required, so a subclass instance never equals a base instance
        // even when both ids match.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((CadIncidentKey)obj);
    }

    public override int GetHashCode()
    {
        // Combines the same two fields that Equals compares, so equal keys always have equal hash
        // codes; null ids are allowed.
        return HashCode.Combine(IncidentId, DispatchId);
    }

    public override string ToString()
    {
        return $"{nameof(IncidentId)}: {IncidentId}, {nameof(DispatchId)}: {DispatchId}";
    }
}
