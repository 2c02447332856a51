/*
 * Represents one earlier incident that is linked to the current incident, built from a
 * PreviousIncident DTO. The constructor takes a shared reference to that earlier incident's
 * CadIncident from the model reference service. Each update rebuilds the dispositions and
 * schedules the earlier incident to refresh from the stored DTO once the update pass ends. Dispose
 * releases the reference, so the owner must call it when the link is removed.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentPreviousIncident : BaseIncidentSubModel, ICadIncidentPreviousIncident
{
    private readonly Services.ICadContextInternal _context;
    private PreviousIncident _dto;
    private List<CadIncidentDisposition>? _dispositions;
    private readonly Models.Collection.ICadEntityReference<CadIncident> _incidentReference;
    private readonly CadIncident _incident;

    public CadIncidentPreviousIncident(
        ICadIncidentInternal parent,
        Services.ICadContextInternal context,
        PreviousIncident dto,
        ICadUpdateContext updateContext)
        : base(parent)
    {
        _context = context;
        _dto = dto;
        // The reference is resolved only here, from the constructor DTO's EntityId; later
        // UpdateFromDto calls never change which incident it points at.
        _incidentReference = context.ModelReferenceService.GetIncidentReference(_dto.EntityId);
        _incident = _incidentReference.Entity;
        UpdateFromDto(dto, updateContext);
    }

    public void UpdateFromDto(PreviousIncident previousIncident, ICadUpdateContext updateContext)
    {
        _dto = previousIncident;
        // Dispositions are rebuilt as new models on every update rather than merged with the
        // previous list.
        _dispositions = _dto.Dispositions
            .ToNonNull()
            .Select(dto => CreateIncidentDisposition(dto, updateContext))
            .ToList();
        
        // The lambda reads the _dto field when it runs, so it applies whichever DTO is stored when
        // the post-update actions execute.
        updateContext.RunActionPostUpdate(() => _incident.UpdateFromPreviousIncident(_dto));
    }
    private CadIncidentDisposition CreateIncidentDisposition(
        Disposition dto, ICadUpdateContext updateContext)
    {
        // Each disposition is attached to the owning incident, not to the earlier incident it
        // describes.
        return new CadIncidentDisposition(ParentIncident, dto, _context, updateContext);
    }

    public IReadOnlyCollection<ICadIncidentDisposition>? Dispositions
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _dispositions;
            }
        }
    }

    /// <summary>
    /// base.Incident is the owning incident, while the public Incident property below returns the
    /// earlier, referenced incident.
    /// </summary>
    private ICadIncidentInternal ParentIncident => base.Incident;
    public ICadIncident Incident => _incident;

    public string EntityId
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _dto.EntityId;
            }
        }
    }
    public bool IsDirectHit
    {
        get
        {
            using (Lock.EnterScope())
            {
                // A missing flag counts as not a direct hit.
                return _dto.IsDirectHit ?? false;
            }
        }
    }
    public string IncidentNumber
    {
        get
        {
            using (Lock.EnterScope())
            {
                return _dto.IncidentHandle.Alias;
            }
        }
    }

    public void Dispose()
    {
        _incidentReference?.RemoveReference();
    }
}
