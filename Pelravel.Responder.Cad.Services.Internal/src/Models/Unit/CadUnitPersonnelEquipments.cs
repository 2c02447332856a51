/*
 * Keeps one crew member's equipment models keyed by Key in step with each incoming Equipment list,
 * with the personnel as parent and the unit as owner.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

/// <summary>
/// All the equipment at a unit.
/// </summary>
public class CadUnitPersonnelEquipments
    : BaseUnitSubModelCollection<ICadUnitPersonnel, string, ICadUnitEquipment, CadUnitEquipment>, ICadUnitPersonnelEquipments
{
    /// <inheritdoc />
    public CadUnitPersonnelEquipments(ICadUnitPersonnel parent, ICadUnitInternal unit)
        : base(parent, unit)
    {
    }
    
    /// <summary>
    /// This is the same merge as the unit-level equipment list: existing keys get the new DTO, and
    /// new keys get a CadUnitEquipment bound to the unit.
    /// </summary>
    public void UpdateFromDtos(ICollection<Equipment> dtos, ICadUpdateContext updateContext)
    {
        UpdateFromDtos(
            dtos,
            DtoToKey,
            UpdateExistingModel,
            (dto, a) => new CadUnitEquipment(Unit, dto, a),
            updateContext);
        return;
        static string DtoToKey(Equipment dto) => dto.Key;
        static void UpdateExistingModel(CadUnitEquipment model, Equipment dto, ICadUpdateContext e)
            => model.UpdateFromDto(dto, e);
    }
}
