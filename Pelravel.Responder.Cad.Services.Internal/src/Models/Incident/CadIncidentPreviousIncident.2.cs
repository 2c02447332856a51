/*
 * Links an incident to one previous incident, holding that incident's dispositions and a counted
 * reference to its model. The constructor gets the reference by handle key from the model
 * reference service and caches its entity. Each UpdateFromDto rebuilds the disposition list and
 * queues the entity's UpdateFromPreviousIncident to run after the update pass. Dispose undoes the
 * link and then releases the reference.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

using System.Collections.Generic;
using System.Linq;
using Infrastructure.Util.Extensions;
using Core.GatewayClients.Generated.Streaming;
using Services;
using Models.Collection;
using Cad.Services.Models.Incident;

public class CadIncidentPreviousIncident : BaseIncidentSubModel, ICadIncidentPreviousIncident
{
    private readonly ICadContextInternal _context;
    private PreviousIncident _dto;
    private List<CadIncidentDisposition> _dispositions;
    private readonly ICadEntityReference<CadIncident> _incidentReference;
    private readonly CadIncident _incident;

    public CadIncidentPreviousIncident(ICadIncidentInternal parent, ICadContextInternal context, PreviousIncident dto, ICadUpdateContext updateContext) : base(parent)
    {
        _context = context;
        _dto = dto;

        // The reference is resolved once here; handle keys in later DTOs do not re-resolve it.
        _incidentReference = context.ModelReferenceService.GetIncidentReference(_dto.IncidentHandle.Key);
        _incident = _incidentReference.Entity;

        UpdateFromDto(dto, updateContext);
    }

    public void UpdateFromDto(PreviousIncident previousIncident, ICadUpdateContext updateContext)
    {
        _dto = previousIncident;
        // ToNonNull turns null Dispositions into an empty list; every update builds new
        // disposition objects instead of reusing the old ones.
        _dispositions = _dto.Dispositions.ToNonNull().Select(dto => CreateIncidentDisposition(dto, updateContext)).ToList();
        
        // Deferred through the update context; the lambda reads _dto when it runs, so it uses the
        // newest DTO even if another update arrived first.
        updateContext.RunActionPostUpdate(() => _incident.UpdateFromPreviousIncident(_dto));
    }

    private CadIncidentDisposition CreateIncidentDisposition(Disposition dto, ICadUpdateContext updateContext)
    {
        return new CadIncidentDisposition(ParentIncident, dto, _context, updateContext);
    }

    public IReadOnlyCollection<ICadIncidentDisposition> Dispositions
    {
        get
        {
            lock (Lock)
            {
                return _dispositions;
            }
        }
    }

    /// <summary>
    /// The owning incident from the base class, which differs from Incident below, the previous
    /// incident itself.
    /// </summary>
    private ICadIncidentInternal ParentIncident => base.Incident;

    public ICadIncident Incident => _incident;

    public string IncidentKey
    {
        get
        {
            lock (Lock)
            {
                return _dto.IncidentHandle.Key;
            }
        }
    }

    public void Dispose()
    {
        // The entity is unmarked as a previous incident before the reference is released.
        _incident.RemoveAsPreviousIncident();
        _incidentReference?.RemoveReference();
    }
}
