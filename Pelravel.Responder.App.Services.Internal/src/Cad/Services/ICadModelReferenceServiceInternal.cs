/*
 * Hands out entity references to incidents and units by string key. Callers release each reference
 * through its RemoveReference method.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface ICadModelReferenceServiceInternal
{
    ICadEntityReference<CadIncident> GetIncidentReference(string key);

    ICadEntityReference<CadUnit> GetUnitReference(string unitId);
}
