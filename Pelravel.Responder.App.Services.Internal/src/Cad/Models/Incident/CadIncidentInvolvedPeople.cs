/*
 * Collects an incident's involved people keyed by subject key and keeps them current from two
 * sources, as the involved vehicles do: streamed DTO batches through the base UpdateFromDtos, and
 * single local edits through AddOrUpdate, which mark the person as locally modified.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentInvolvedPeople(ICadIncidentInternal parent, ICadContextInternal context)
    : BaseIncidentSubModelCollection<string, ICadIncidentInvolvedPerson, CadIncidentInvolvedPerson>(parent),
        ICadIncidentInvolvedPeople
{
    public void UpdateFromDtos(ICollection<Subject> dtos, ICadUpdateContext updateContext)
    {
        UpdateFromDtos(
            dtos,
            dto => dto.Key,
            (model, dto, ctx) => model.UpdateFromDto(dto, ctx),
            (dto, ctx) => new CadIncidentInvolvedPerson(context, dto, ctx, Incident),
            updateContext);
    }

    public void UpdateFromEdit(Subject subject, ICadUpdateContext updateContext, bool isLocalModified = true)
    {
        AddOrUpdate(
            subject,
            s => s.Key ?? Guid.NewGuid().ToString(),
            (model, s, ctx) => model.UpdateFromPersonEditDto(s, ctx, isLocalModified),
            (s, key, ctx) => new CadIncidentInvolvedPerson(context, s, ctx, Incident, isLocalModified),
            updateContext);
    }
}
