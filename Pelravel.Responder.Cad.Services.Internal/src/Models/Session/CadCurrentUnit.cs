/*
 * Wraps the handle of the session's current unit and holds a reference to the matching unit
 * entity, so it can set that entity's current flag when told which unit id is current.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Base;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Session;

public class CadCurrentUnit : ICadCurrentUnit 
{
    private readonly ICadEntityReference<CadUnit>? _unitReference;
      
    public CadCurrentUnit(UnitHandle handle, ICadContextInternal context, ICadUpdateContext updateContext)
    {
        Handle = handle;
        // A null handle or key leaves no reference, so Unit stays null and UpdateIsCurrent does
        // nothing.
        if (handle?.Key is { } key)
        {
            _unitReference = context.ModelReferenceService.GetUnitReference(key);
        }
           
        CallSign = handle?.CallSign;
    }
    
    public string? CallSign { get; }
    
    public ICadUnit? Unit => _unitReference?.Entity;
    public UnitHandle Handle { get; }

    public void UpdateIsCurrent(string? unitId, ICadUpdateContext updateContext)
    {
        if (_unitReference?.Entity is { } unit)
        {
            // string.Equals compares ordinally, so a null unitId marks the unit as not current.
            var isCurrent = string.Equals(unitId, unit.UnitId);
            UpdateUnitIsCurrent(unit, isCurrent, updateContext);
        }
    }
    
    /// <summary>
    /// The assignment is not made at once; it is handed to the update context as a post-update
    /// action.
    /// </summary>
    private void UpdateUnitIsCurrent(CadUnit unit, bool isCurrent, ICadUpdateContext updateContext) =>
        updateContext.RunActionPostUpdate(() =>
        {
            unit.IsCurrent = isCurrent;
        });
    
    public void RemoveReference() => _unitReference?.RemoveReference();
}
