/*
 * Wraps one equipment DTO on a unit. Its Key stays fixed from construction, and the agency, type
 * and equipment aliases come from whichever DTO was applied last.
 */
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

/// <summary>
/// The equipment itself.
/// Not the requirement of the equipment. 
/// </summary>
public class CadUnitEquipment : BaseUnitSubModel, ICadUnitEquipment
{
    private readonly string _key;
    private Equipment _equipment;

    /// <inheritdoc />
    public CadUnitEquipment(ICadUnitInternal unit, Equipment equipment, ICadUpdateContext updateContext)
        : base(unit)
    {
        // UpdateFromDto only swaps the stored DTO; the update context passed to it is not used.
        _key = equipment.Key;
        UpdateFromDto(equipment, updateContext);
    }

    public void UpdateFromDto(Equipment equipment, ICadUpdateContext updateContext)
    {
        _equipment = equipment;
    }

    /// <inheritdoc />
    public string Key => _key;
    
    /// <inheritdoc />
    public string AgencyAlias
    {
        // Each alias is read from the current DTO on every call rather than cached.
        get { lock (Lock) { return _equipment.AgencyAlias; } }
    }
    
    /// <inheritdoc />
    public string TypeAlias
    {
        get { lock (Lock) { return _equipment.TypeAlias; } }
    }
    
    /// <inheritdoc />
    public string EquipmentAlias
    {
        get { lock (Lock) { return _equipment.EquipmentAlias; } }
    }
}
