/*
 * Represents one incident assigned to a unit, keeping the incident's id and alias and a reference
 * to the shared incident model obtained through the context's ModelReferenceService. Relationship
 * changes are applied to that incident only after the current update completes, and text filtering
 * searches its priority, nature and location.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Collection;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Update;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    public class CadUnitAssignedIncident : BaseUnitSubModel, ICadUnitAssignedIncident
    {
        private readonly ICadEntityReference<CadIncident> _incidentReference;
        private readonly CadIncident _incident;

        public CadUnitAssignedIncident(ICadUnitInternal unit, IIncidentInfo incident, ICadContextInternal context) :
            base(unit)
        {
            IncidentId = incident.EntityId;
            Alias = incident.Alias;
            // The reference and its Entity may both be null; both fields are readonly, so Incident
            // then stays null for the life of this object.
            _incidentReference = context.ModelReferenceService.GetIncidentReference(IncidentId);
            _incident = _incidentReference?.Entity;
        }

        public string IncidentId { get; }
        public string Alias { get; }
        public ICadIncident Incident => _incident;

        public int DispatchOrder { get; set; }

        public void SetRelationship(CadIncidentRelationship relationship, ICadUpdateContext updateContext)
        {
            if (_incident != null)
            {
                // Deferred through RunActionPostUpdate, so the incident changes after the update
                // in progress rather than while it is being applied; with no incident, nothing
                // happens.
                updateContext.RunActionPostUpdate(() => _incident.Relationship = relationship);
            }
        }

        public void RemoveReference()
        {
            // Releases the reference taken in the constructor; when there is none, nothing
            // happens.
            _incidentReference?.RemoveReference();
        }

        public bool ContainsText(string textFilter)
        {
            // Matches the incident's priority value first, then its nature and location; a null
            // nature or location counts as no match.
            if (Incident == null)
            {
                return false;
            }
            return FilterUtil.ContainsAnyFilterText(textFilter, this.Incident.Priority.Value) ||
                   Incident.Nature?.ContainsText(textFilter) == true ||
                   Incident.Location?.ContainsText(textFilter) == true;
        }
    }
}
