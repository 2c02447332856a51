/*
 * Keyed collection of equipment models for one person. It works the same way as the unit-level
 * equipment collection but takes the personnel as parent and the unit as owner.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.System.Exceptions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitPersonnelEquipments : BaseUnitSubModelCollection<ICadUnitPersonnel, string, ICadUnitEquipment, CadUnitEquipment>, ICadUnitPersonnelEquipments
{
    public CadUnitPersonnelEquipments(ICadUnitPersonnel parent, ICadUnitInternal unit) : base(parent, unit)
    {
    }

    public void UpdateFromDtos(ICollection<Equipment> dtos, ICadUpdateContext updateContext)
    {
        // Equipment is matched by Key. An existing CadUnitEquipment receives the new DTO in place.
        string DtoToKey(Equipment dto) => dto.Key;
        
        void UpdateExistingModel(CadUnitEquipment model, Equipment dto, ICadUpdateContext i)
        {
            model.UpdateFromDto(dto, i);
        }

        UpdateFromDtos<Equipment>(dtos,
                                  DtoToKey,
                                  UpdateExistingModel,
                                  (dto,
                                   e) => new CadUnitEquipment(Unit, dto, e),
                                  updateContext);
    }
}
