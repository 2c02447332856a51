/*
 * Links a unit to one incident it is assigned to. It keeps the incident id and alias taken from
 * the incident info, plus a reference to the shared incident model obtained from the model
 * reference service. Through it the code can set a relationship on that incident, release the
 * reference, and match filter text against the incident.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Collection;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitAssignedIncident : BaseUnitSubModel, ICadUnitAssignedIncident
{
    private readonly ICadEntityReference<CadIncident> _incidentReference;
    private readonly CadIncident _incident;

    public CadUnitAssignedIncident(
        ICadUnitInternal unit,
        IIncidentInfo incident,
        ICadContextInternal context)
        : base(unit)
    {
        IncidentId = incident.EntityId;
        Alias = incident.Alias;

        // _incident is null when the service returns no reference or the reference has no entity;
        // Incident is then null as well.
        _incidentReference = context.ModelReferenceService.GetIncidentReference(IncidentId);
        _incident = _incidentReference?.Entity;
    }

    public string IncidentId { get; }

    public string Alias { get; }

    public ICadIncident Incident => _incident;

    public int DispatchOrder { get; set; }

    public void SetRelationship(CadIncidentRelationship relationship, ICadUpdateContext updateContext)
    {
        if (_incident is not null)
        {
            // The assignment is handed to the context to run after the update completes, not
            // applied immediately.
            updateContext.RunActionPostUpdate(() => _incident.Relationship = relationship);
        }
    }

    public void RemoveReference()
    {
        _incidentReference?.RemoveReference();
    }

    public bool ContainsText(string textFilter)
    {
        // Matches the priority value, the nature or the location. A missing nature or location
        // counts as no match.
        return FilterUtil.ContainsAnyFilterText(textFilter, Incident.Priority.Value)
            || (Incident.Nature?.ContainsText(textFilter) ?? false)
            || (Incident.Location?.ContainsText(textFilter) ?? false);
    }
}
