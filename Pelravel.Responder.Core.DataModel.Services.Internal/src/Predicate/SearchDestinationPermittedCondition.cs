/*
 * Reports whether a named search destination is enabled, asking the feature service each time it
 * is evaluated. While active it listens for the service's FeaturesUpdated event. On each update it
 * passes the inherited change handler to the Edit call of the source node's root node.
 */
using System;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    /// <summary>
    /// Condition that determines whether a search destination is enabled or not
    /// </summary>
    public class SearchDestinationPermittedCondition : BaseCondition
    {
        private readonly IInternalRootNode? _rootNode;
        private readonly string _destination;
        private readonly IFeatureService _permissionService;

        public SearchDestinationPermittedCondition(
            INode sourceNode,
            string destination,
            IFeatureService permissionService)
        {
            // The as cast leaves this null when the root node is not an IInternalRootNode; feature
            // updates are then ignored, though Evaluate still answers.
            _rootNode = sourceNode.RootNode as IInternalRootNode;
            _destination = destination;
            _permissionService = permissionService;
        }

        public override void Deactivate()
        {
            _permissionService.FeaturesUpdated -= OnPermissionsChanged;
        }

        protected override void ActivateInternal()
        {
            _permissionService.FeaturesUpdated += OnPermissionsChanged;
        }
        
        protected override bool Evaluate()
        {
            return _permissionService.IsSearchDestinationEnabled(_destination);
        }

        private void OnPermissionsChanged(object? sender, EventArgs e)
        {
            _rootNode?.Edit(OnSourceChanged);
        }
    }
}
