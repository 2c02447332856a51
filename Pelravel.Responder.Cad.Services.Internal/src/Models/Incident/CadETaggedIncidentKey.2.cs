namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

/// <summary>
/// Describes a CadIncident identity tagged with an entity tag.
/// </summary>
/// <param name="incidentKey">Describes an incident primary key.</param>
/// <param name="eTag">Current entity tag of the incident.</param>
public class CadETaggedIncidentKey(CadIncidentKey incidentKey, string eTag)
{
    #region Public Properties

    /// <summary>
    /// The "official" incident identifier
    /// </summary>
    public string IncidentId => incidentKey.IncidentId;

    /// <summary>
    /// The dispatch record's identifier.
    /// It changes each time an incident is dispatched (or redispatched) and uniquely identifies dispatch response activity
    /// (CAD and mobile updates, station alerting). Used to detect when an incident has been redispatched
    /// and when an update applies to an older dispatch record so client code can ignore stale changes.
    /// </summary>
    public string DispatchId => incidentKey.DispatchId;

    /// <summary>
    /// An opaque token that changes whenever the record is modified.
    /// Used to detect conflicting concurrent updates (optimistic concurrency) and to avoid applying stale changes.
    /// </summary>
    public string ETag => eTag;

    #endregion
}
