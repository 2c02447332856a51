/*
 * Keeps a unit's equipment keyed by the DTO's Key, passing the shared base collection a key
 * selector, an updater for existing models and a factory that binds new models to the owning unit.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitEquipments : BaseUnitSubModelCollection<string, ICadUnitEquipment, CadUnitEquipment>,
    ICadUnitEquipments
{
    public CadUnitEquipments(ICadUnitInternal parent) : base(parent)
    {
    }

    public void UpdateFromDtos(ICollection<Equipment> dtos, ICadUpdateContext updateContext)
    {
        string DtoToKey(Equipment dto) => dto.Key;
        void UpdateExistingModel(CadUnitEquipment model, Equipment dto, ICadUpdateContext ctx) => model.UpdateFromDto(dto, ctx);

        UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, (dto, ctx) => new CadUnitEquipment(Unit, dto, ctx), updateContext);
    }
}
