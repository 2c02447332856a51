/*
 * Keeps a unit's personnel list in step with personnel DTOs from the server by passing the base
 * collection a key selector, an in-place updater and a factory. The unit is both parent and owner
 * here. The coded value source is used only to build new personnel models.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitPersonnels : BaseUnitSubModelCollection<ICadUnit, string, ICadUnitPersonnel, CadUnitPersonnel>,
    ICadUnitPersonnels
{
    private readonly ICadCodedValueSource _codedValueSource;

    public CadUnitPersonnels(ICadUnitInternal unit, ICadCodedValueSource codedValueSource) : base(unit, unit)
    {
        _codedValueSource = codedValueSource;
    }

    [SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Global")]
    public void UpdateFromDtos(ICollection<Personnel> dtos, ICadUpdateContext updateContext)
    {
        UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, CreateModelFromDto, updateContext);
        return;

        // Converts a DTO to the unique key used to fetch it from the model.
        static string DtoToKey(Personnel dto)
        {
            // Personnel are matched on their handle's key, so a DTO whose handle key is unchanged
            // updates the existing model rather than adding a new one.
            return dto.PersonnelHandle.Key;
        }

        // Updates an existing model from a DTO.
        void UpdateExistingModel(CadUnitPersonnel model, Personnel dto, ICadUpdateContext b)
        {
            model.UpdateFromDto(dto, b);
        }

        CadUnitPersonnel CreateModelFromDto(Personnel dto, ICadUpdateContext a)
        {
            return new CadUnitPersonnel(Unit, _codedValueSource, dto, a);
        }
    }
}
