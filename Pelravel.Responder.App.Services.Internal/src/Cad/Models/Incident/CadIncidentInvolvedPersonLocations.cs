/*
 * Keeps the locations tied to one involved person in sync with streamed location DTOs. It hands
 * the shared base collection three pieces: a key selector that matches entries by the DTO's Key,
 * an in-place updater and a factory for new entries.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentInvolvedPersonLocations
    : BaseIncidentSubModelCollection<ICadIncidentInvolvedPerson, string, ICadIncidentLocation, CadIncidentLocation>,
        ICadIncidentInvolvedPersonLocations
{
    public CadIncidentInvolvedPersonLocations(ICadIncidentInvolvedPerson parent, ICadIncidentInternal root)
        : base(parent, root) { }

    public void UpdateFromDtos(
        ICollection<Location> dtos,
        ICadUpdateContext updateContext,
        ICadContextInternal context
    )
    {
        static string DtoToKey(Location dto) => dto.Key;

        static void UpdateExistingModel(CadIncidentLocation model, Location dto, ICadUpdateContext updateContext) =>
            model.UpdateFromDto(dto, updateContext);

        UpdateFromDtos(
            dtos,
            DtoToKey,
            UpdateExistingModel,
            (dto, updateContext) => new CadIncidentLocation(Incident, dto, updateContext, context),
            updateContext
        );
    }
}
