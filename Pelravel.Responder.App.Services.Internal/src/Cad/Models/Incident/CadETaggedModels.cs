/*
 * Pairs an incident key or a unit ID with an ETag version tag, all set once at construction.
 */
using Pelravel.Responder.Core.DataModel.Services.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadETaggedIncidentKey(CadIncidentKey incidentKey, string eTag)
{
    private readonly CadIncidentKey _incidentKey = incidentKey;

    public string ETag => eTag;
}

public class CadETaggedUnitKey(string unitId, string eTag)
{
    public string UnitId => unitId;
    public string ETag => eTag;
}
