/*
 * Value key for a dispatch incident, made of an incident id and a dispatch id. Two keys are equal
 * when both ids match by ordinal string equality, and the hash combines the same two ids, so keys
 * work in dictionaries and sets.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Cad;

public readonly struct CadIncidentKey(string incidentId, string dispatchId) : ICadIncidentKey
{
    public string IncidentId { get; } = incidentId;
    public string DispatchId { get; } = dispatchId;
    
    public bool Equals(CadIncidentKey other)
    {
        return IncidentId == other.IncidentId
               && DispatchId == other.DispatchId;
    }

    public override bool Equals(object? obj)
    {
        if (obj is null) 
            return false;
        // Comparing runtime types means a key never equals another ICadIncidentKey implementation
        // that holds the same ids.
        if (obj.GetType() != this.GetType()) 
            return false;
            
        return Equals((CadIncidentKey)obj);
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
