/*
 * Holds the unit the session is signed on as, through a reference obtained from the model
 * reference service by the handle's key, and marks that unit as current or not. The reference is
 * taken only when the key is present, so Unit stays null otherwise. RemoveReference passes the
 * removal on to that reference.
 */
using Pelravel.Responder.App.Services.Cad.Models.Session;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Session;

public class CadCurrentUnit : ICadCurrentUnit
{
    private readonly ICadEntityReference<CadUnit>? _unitReference;

    public CadCurrentUnit(UnitHandle handle, ICadContextInternal context, ICadUpdateContext updateContext)
    {
        Handle = handle;
        if (handle?.Key is not null)
        {
            _unitReference = context.ModelReferenceService.GetUnitReference(handle.Key);
        }

        CallSign = handle?.CallSign;
    }

    public string? CallSign { get; }
    public ICadUnit? Unit => _unitReference?.Entity;
    public UnitHandle? Handle { get; }

    public void UpdateIsCurrent(string unitId, ICadUpdateContext updateContext)
    {
        var unit = _unitReference?.Entity;
        if (unit is not null)
        {
            var isCurrent = string.Equals(unitId, unit.UnitId);
            UpdateUnitIsCurrent(unit, isCurrent, updateContext);
        }
    }

    private void UpdateUnitIsCurrent(CadUnit unit, bool isCurrent, ICadUpdateContext updateContext)
    {
        // IsCurrent changes only when the update context runs its post-update actions. For
        // example, a unitId equal to the unit's UnitId sets it true at that point.
        updateContext.RunActionPostUpdate(() => { unit.IsCurrent = isCurrent; });
    }

    public void RemoveReference()
    {
        _unitReference?.RemoveReference();
    }
}
