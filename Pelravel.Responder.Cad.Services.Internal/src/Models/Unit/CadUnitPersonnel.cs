/*
 * Models one crew member on a unit, keyed by the personnel handle's key, and owns that person's
 * capability and equipment collections. Each UpdateFromDto replaces the stored DTO and resyncs
 * both collections from it. The name getters and both collections therefore follow the latest DTO.
 * The collections must exist before the constructor's first UpdateFromDto call, because that call
 * writes into them.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

/// <summary>
/// CAD unit personnels.
/// </summary>
public class CadUnitPersonnel : BaseUnitSubModel, ICadUnitPersonnel
{
    private readonly string _key;
    private readonly CadUnitPersonnelCapabilities _capabilities;
    private readonly CadUnitPersonnelEquipments _equipments;
    private Personnel _personnel;

    /// <inheritdoc />
    public CadUnitPersonnel(ICadUnitInternal unit, ICadCodedValueSource codedValueSource, Personnel personnel, ICadUpdateContext updateContext)
        : base(unit)
    {
        _key = personnel.PersonnelHandle.Key;
        // Both collections take this personnel as parent and the unit as owner, and the models
        // they create are bound to the unit.
        _capabilities = new CadUnitPersonnelCapabilities(this, unit, codedValueSource);
        _equipments = new CadUnitPersonnelEquipments(this, unit);
        UpdateFromDto(personnel, updateContext);
    }

    public void UpdateFromDto(Personnel personnel, ICadUpdateContext updateContext)
    {
        _personnel = personnel;
        // Capabilities and equipment are resynced on every update, whether or not they changed.
        _capabilities.UpdateFromDtos(personnel.Capabilities, updateContext);
        _equipments.UpdateFromDtos(personnel.Equipment, updateContext);
    }

    /// <inheritdoc />
    public string Key => _key;
    
    /// <inheritdoc />
    public string Alias
    {
        get { lock (Lock) { return _personnel.PersonnelHandle.Alias; } }
    }
    
    /// <inheritdoc />
    public string FirstName
    {
        get { lock (Lock) { return _personnel.PersonnelHandle.FirstName; } }
    }
    
    /// <inheritdoc />
    public string SecondName
    {
        // SecondName is taken from the handle's LastName.
        get { lock (Lock) { return _personnel.PersonnelHandle.LastName; } }
    }
    
    /// <inheritdoc />
    public IReadOnlyCollection<ICadUnitCapability> Capabilities
    {
        get { lock (Lock) { return _capabilities.Values; } }
    }
    
    /// <inheritdoc />
    public IReadOnlyCollection<ICadUnitEquipment> Equipment
    {
        get { lock (Lock) { return _equipments.Values; } }
    }
}
