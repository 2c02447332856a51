/*
 * Pairs an incident key with an ETag string, exposing the key's incident and dispatch ids
 * alongside the tag.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadETaggedIncidentKey
{
    private readonly CadIncidentKey _incidentKey;
    private readonly string _eTag;

    public CadETaggedIncidentKey(CadIncidentKey incidentKey, string eTag)
    {
        _incidentKey = incidentKey;
        _eTag = eTag;
    }
    
    public string IncidentId => _incidentKey.IncidentId;
    public string DispatchId => _incidentKey.DispatchId;
    public string ETag => _eTag;
}
