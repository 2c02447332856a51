/*
 * Keyed collection of personnel models for a unit. Each person is matched by the handle key,
 * updated in place if already present, or created with the shared coded value source, which then
 * flows down to that person's capabilities.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.System.Exceptions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitPersonnels : BaseUnitSubModelCollection<ICadUnit, string, ICadUnitPersonnel, CadUnitPersonnel>, ICadUnitPersonnels
{
    private readonly ICadCodedValueSource _codedValueSource;

    /// <summary>
    /// The unit is passed as both the parent and the owning unit, because personnel sit directly
    /// under the unit.
    /// </summary>
    public CadUnitPersonnels(ICadUnitInternal unit, ICadCodedValueSource codedValueSource) : base(unit, unit)
    {
        _codedValueSource = codedValueSource;
    }

    public void UpdateFromDtos(ICollection<Personnel> dtos, ICadUpdateContext updateContext)
    {
        // This must match the key CadUnitPersonnel takes from PersonnelHandle.Key. Otherwise an
        // existing person would be treated as new.
        string DtoToKey(Personnel dto) => dto.PersonnelHandle.Key;
        
        void UpdateExistingModel(CadUnitPersonnel model, Personnel dto, ICadUpdateContext i)
        {
            model.UpdateFromDto(dto, i);
        }

        UpdateFromDtos<Personnel>(dtos,
                                  DtoToKey,
                                  UpdateExistingModel,
                                  (dto,
                                   e) => new CadUnitPersonnel(Unit, _codedValueSource, dto, e),
                                  updateContext);
    }
}
