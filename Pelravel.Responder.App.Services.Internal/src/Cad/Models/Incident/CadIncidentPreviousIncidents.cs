/*
 * Keeps an incident's previous-incident models keyed by entity id, together with the etag of the
 * last server list that was applied. UpdateFromDtos gives the base collection a key selector, an
 * in-place update for existing models and a factory for new ones. Depopulate disposes every model
 * before clearing, which releases their incident references. Clear on its own only empties the
 * collection and drops the etag.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using MoreLinq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentPreviousIncidents(
    ICadIncidentInternal parent,
    Services.ICadContextInternal context)
    : BaseIncidentSubModelCollection<string, ICadIncidentPreviousIncident, CadIncidentPreviousIncident>(parent),
        ICadIncidentPreviousIncidents
{
    private readonly Services.ICadContextInternal _context = context;
    private string? _etag;
    
    public string? Etag
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _etag;
            }
        }
    }
    
    public void UpdateFromDtos(
        string etag,
        ICollection<PreviousIncident> dtos,
        ICadUpdateContext updateContext)
    {
        string DtoToEntityId(PreviousIncident dto) => dto.EntityId;
        void UpdateExistingModel(CadIncidentPreviousIncident model,
            PreviousIncident dto,
            ICadUpdateContext innerUpdateContext)
        {
            model.UpdateFromDto(dto, innerUpdateContext);
        }

        UpdateFromDtos(dtos,
            DtoToEntityId,
            UpdateExistingModel,
            (dto, innerUpdateContext) =>
                new CadIncidentPreviousIncident(Incident, _context, dto, innerUpdateContext),
            updateContext);
        
        // The etag is stored after the merge, so it describes the list that has just been applied.
        _etag = etag;
    }

    public void Depopulate(ICadUpdateContext updateContext)
    {
        // Models are disposed before Clear so that each earlier incident's reference is released;
        // clearing alone would not release them.
        ValuesInternal.ForEach(x => x.Dispose());
        Clear(updateContext);
    }
    
    public new void Clear(ICadUpdateContext updateContext)
    {
        base.Clear(updateContext);
        _etag = null;
    }
}
