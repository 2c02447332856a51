/*
 * Base for conditions that must re-evaluate when the feature service reports updated features.
 * Activation attaches the handler and deactivation removes it. Each update is forwarded to
 * EditFormSafe from the externally driven base, and subclasses supply Evaluate.
 */
using System;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public abstract class BasePermissionAwareCondition : BaseExternallyDrivenCondition
    {
        protected readonly IFeatureService PermissionService;

        protected BasePermissionAwareCondition(INode sourceNode, IFeatureService permissionService) : base(
            sourceNode)
        {
            PermissionService = permissionService;
        }

        public override void Deactivate()
        {
            PermissionService.FeaturesUpdated -= OnPermissionsChanged;
        }

        protected override void ActivateInternal()
        {
            PermissionService.FeaturesUpdated += OnPermissionsChanged;
        }

        private void OnPermissionsChanged(object sender, EventArgs e)
        {
            EditFormSafe(sender, e);
        }
    }
}
