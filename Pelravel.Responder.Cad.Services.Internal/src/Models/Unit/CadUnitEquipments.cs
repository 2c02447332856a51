/*
 * Keeps a unit's equipment models keyed by Key in step with each incoming Equipment list, using
 * the shared base collection merge.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

/// <summary>
/// All the equipment at a unit.
/// </summary>
public class CadUnitEquipments
    : BaseUnitSubModelCollection<string, ICadUnitEquipment, CadUnitEquipment>, ICadUnitEquipments
{
    /// <inheritdoc />
    public CadUnitEquipments(ICadUnitInternal parent)
        : base(parent)
    {
    }
    
    /// <summary>
    /// For keys that already exist, the model's DTO is replaced; new keys get a fresh
    /// CadUnitEquipment tied to this unit.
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
