/*
 * True when the form relates to the current dispatch incident. While active, availability changes
 * from the CAD service are routed to EditFormSafe, so the form re-evaluates when the current
 * incident changes.
 */
using System;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class HasCurrentCadIncidentCondition : BaseExternallyDrivenCondition
    {
        private readonly INode _sourceNode;
        private readonly ICadAvailabilityService _cadAvailabilityService;

        public HasCurrentCadIncidentCondition(INode sourceNode, ICadAvailabilityService cadAvailabilityService) : base(
            sourceNode)
        {
            _sourceNode = sourceNode;
            _cadAvailabilityService = cadAvailabilityService;
        }

        public override void Deactivate()
        {
            _cadAvailabilityService.CurrentIncidentAvailabilityChanged -= EditFormSafe;
        }

        protected override void ActivateInternal()
        {
            _cadAvailabilityService.CurrentIncidentAvailabilityChanged += EditFormSafe;
        }

        protected override bool Evaluate()
        {
            var root = _sourceNode.RootNode;
            // A root that carries an incident key must match the current incident exactly; for
            // example, key A while the current key is B gives false even if an incident with
            // details exists.
            if (root is IContainIncidentKey containsIncidentKey && containsIncidentKey.IncidentKey != null)
            {
                return Equals(containsIncidentKey.IncidentKey, _cadAvailabilityService.CurrentIncidentKey);
            }

            // Reached when the root has no incident key: any current incident with details
            // satisfies the condition.
            return _cadAvailabilityService.HasCurrentIncidentWithDetails;
        }
    }
}
