/*
 * Keeps one personnel entry's equipment list in step with equipment DTOs from the server. It hands
 * the base collection a key selector, an in-place updater and a factory for new entries. Both the
 * parent personnel and the owning unit go to the base.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitPersonnelEquipments : BaseUnitSubModelCollection<ICadUnitPersonnel, string, ICadUnitEquipment, CadUnitEquipment>,
    ICadUnitPersonnelEquipments
{
    public CadUnitPersonnelEquipments(ICadUnitPersonnel parent, ICadUnitInternal unit) : base(parent, unit)
    {
    }

    [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Global")]
    public void UpdateFromDtos(ICollection<Equipment> dtos, ICadUpdateContext updateContext)
    {
        // Equipment is matched by its Key: matched models update in place, and unmatched DTOs
        // become new CadUnitEquipment bound to the unit.
        UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, (dto, a) => new CadUnitEquipment(Unit, dto, a), updateContext);
        return;

        // Converts a DTO to the unique key used to fetch it from the model.
        static string DtoToKey(Equipment dto)
        {
            return dto.Key;
        }

        // Updates an existing model from a DTO
        void UpdateExistingModel(CadUnitEquipment model, Equipment dto, ICadUpdateContext b)
        {
            model.UpdateFromDto(dto, b);
        }
    }
}
