/*
 * Hands out entity references to incidents and units by string key. They are typed to the concrete
 * CadIncident and CadUnit classes rather than their public interfaces.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public interface ICadModelReferenceServiceInternal
{
    ICadEntityReference<CadIncident> GetIncidentReference(string key);

    ICadEntityReference<CadUnit> GetUnitReference(string unitId);
}
