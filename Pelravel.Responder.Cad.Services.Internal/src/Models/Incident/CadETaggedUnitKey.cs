/*
 * Immutable pair of a unit id and an ETag string, both fixed at construction.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public class CadETaggedUnitKey
{
    private readonly string _unitId;
    private readonly string _eTag;

    public CadETaggedUnitKey(string unitId, string eTag)
    {
        _unitId = unitId;
        _eTag = eTag;
    }
    
    public string UnitId => _unitId;
    public string ETag => _eTag;
}
