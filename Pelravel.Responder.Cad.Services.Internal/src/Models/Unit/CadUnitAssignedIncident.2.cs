using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    /// <summary>Model for an incident assigned to a unit.</summary>
    public class CadUnitAssignedIncident : BaseUnitSubModel, ICadUnitAssignedIncident
    {
        private readonly Collection.ICadEntityReference<CadIncident> _incidentReference;
        private readonly CadIncident _incident;

        /// <summary>Constructor.</summary>
        public CadUnitAssignedIncident(ICadUnitInternal unit, IIncidentInfo incident, ICadContextInternal context)
            : base(unit)
        {
            IncidentId = incident.Key;
            Alias = incident.Alias;
            _incidentReference = context.ModelReferenceService.GetIncidentReference(IncidentId);
            _incident = _incidentReference?.Entity;
        }

        /// <inheritdoc />
        public string IncidentId { get; }

        /// <inheritdoc />
        public string Alias { get; }

        /// <inheritdoc />
        public ICadIncident Incident
        {
            get { return _incident; }
        }

        /// <summary>
        /// Order of stacked dispatches.
        /// </summary>
        public int DispatchOrder { get; private set; }

        /// <summary>
        /// Sets whether the incident is assigned to the current unit.
        /// </summary>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        /// <param name="assigned">If the incident is assigned to the current unit.</param>
        public void SetAssigned(ICadUpdateContext updateContext, bool assigned = true)
        {
            if (_incident != null)
            {
                updateContext.RunActionPostUpdate(() => { _incident.IsAssignedToCurrent = assigned; });
            }
        }

        /// <summary>
        /// Sets whether the incident is stacked to the current unit.
        /// </summary>
        /// <param name="stacked">If the incident is stacked to the current unit.</param>
        /// <param name="dispatchOrder">Order of stacked dispatches.</param>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        public void SetStacked(bool stacked, int dispatchOrder, ICadUpdateContext updateContext)
        {
            DispatchOrder = dispatchOrder;
            if (_incident != null)
            {
                updateContext.RunActionPostUpdate(() => { _incident.IsStackedForCurrent = stacked; });
            }
        }

        /// <summary>
        /// Check to see if the incident is no longer assigned to the current unit and set accordingly.
        /// </summary>
        /// <param name="newAssigned">If the incident is assigned this is the new assigned incident.</param>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        public void SetNotAssignedUnlessMatch(string newAssigned, ICadUpdateContext updateContext)
        {
            if (_incident != null && !Equals(IncidentId, newAssigned))
            {
                updateContext.RunActionPostUpdate(() => { _incident.IsAssignedToCurrent = false; });
            }
        }

        /// <summary>
        /// Check to see if the incident is no longer stacked to the current unit and set accordingly.
        /// </summary>
        /// <param name="newStacked">Collection of stacked incident ids.</param>
        /// <param name="updateContext">An instance of <see cref="ICadUpdateContext"/> from calling code.</param>
        public void SetNotStackedUnlessMatch(IEnumerable<string> newStacked, ICadUpdateContext updateContext)
        {
            if (_incident != null && !newStacked.Contains(IncidentId))
            {
                updateContext.RunActionPostUpdate(() => { _incident.IsStackedForCurrent = false; });
            }
        }

        /// <inheritdoc />
        public void RemoveReference()
        {
            _incidentReference?.RemoveReference();
        }

        /// <inheritdoc />
        public bool ContainsText(string textFilter)
        {
            if (Incident == null)
            {
                return false;
            }

            return FilterUtil.ContainsAnyFilterText(textFilter, Incident.Priority.Value)
                   || (Incident.Nature?.ContainsText(textFilter) ?? false)
                   || (Incident.Location?.Address?.ContainsText(textFilter) ?? false);
        }
    }
}
