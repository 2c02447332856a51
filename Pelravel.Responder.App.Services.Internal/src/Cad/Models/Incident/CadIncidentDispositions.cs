/*
 * Keeps the dispositions entered on an incident, keyed by disposition key, in step with the
 * dispositions of the incident's dispatch.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

/// <summary>
/// The context is passed to every disposition this collection creates, so each one can look up its
/// own code.
/// </summary>
public class CadIncidentDispositions(ICadContextInternal context, ICadIncidentInternal parent)
    : BaseIncidentSubModelCollection<string, ICadIncidentDisposition, CadIncidentDisposition>(parent),
        ICadIncidentDispositions, IFilterable
{
    public void UpdateFromDto(ICollection<Disposition>? dispositions, ICadUpdateContext updateContext)
    {
        // ToNonNull turns a null list into an empty one. Models are matched by Key: a match is
        // updated in place, and any other key gets a new disposition.
        UpdateFromDtos(
            dispositions.ToNonNull(),
            dto => dto.Key,
            (model, dto, ctx) => model.UpdateFromDto(dto, ctx),
            (dto, ctx) => new CadIncidentDisposition(Incident, dto, context, ctx),
            updateContext);
    }

    /// <summary>
    /// Returns false when there are no dispositions.
    /// </summary>
    public bool ContainsText(string textFilter) => Values.Any(x => x.ContainsText(textFilter));
}
