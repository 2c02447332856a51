/*
 * Keyed collection of previous-incident links for one incident, indexed by each previous
 * incident's handle key, with an etag stored alongside the set. Depopulate disposes every link
 * before clearing the collection.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using System.Collections.Generic;
using MoreLinq;
using Core.GatewayClients.Generated.Streaming;
using Services;
using Cad.Services.Models.Incident;

public class CadIncidentPreviousIncidents : BaseIncidentSubModelCollection<string, ICadIncidentPreviousIncident, CadIncidentPreviousIncident>, ICadIncidentPreviousIncidents
{
    private readonly ICadContextInternal _context;

    public CadIncidentPreviousIncidents(ICadIncidentInternal parent, ICadContextInternal context) : base(parent)
    {
        _context = context;
    }

    private string _etag;

    public string Etag
    {
        get
        {
            lock (Lock)
            {
                return _etag;
            }
        }
    }

    public void UpdateFromDtos(string etag, ICollection<PreviousIncident> dtos, ICadUpdateContext updateContext)
    {
        string DtoToKey(PreviousIncident dto)
        {
            return dto.IncidentHandle.Key;
        }

        void UpdateExistingModel(CadIncidentPreviousIncident model, PreviousIncident dto, ICadUpdateContext i)
        {
            model.UpdateFromDto(dto, i);
        }

        // Existing links are updated in place and new handle keys get new models.
        UpdateFromDtos(dtos, DtoToKey, UpdateExistingModel, (dto, e) => new CadIncidentPreviousIncident(Incident, _context, dto, e), updateContext);

        // The etag is stored only after the models are updated, so it matches the set just
        // applied.
        _etag = etag;
    }

    public void Depopulate(ICadUpdateContext updateContext)
    {
        // Each link is disposed first so that it releases its incident reference before the
        // collection is emptied.
        ValuesInternal.ForEach(x => x.Dispose());
        Clear(updateContext);
    }
}
