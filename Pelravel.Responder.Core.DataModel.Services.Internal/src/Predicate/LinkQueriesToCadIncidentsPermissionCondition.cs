/*
 * True when the CAD link-queries permission equals a configured value. The feature service drives
 * re-evaluation through the permission-aware base, while the value itself is read from a separate
 * permission service.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Predicate
{
    public class LinkQueriesToCadIncidentsPermissionCondition : BasePermissionAwareCondition
    {
        private readonly LinkQueriesToCadIncidentsPermission _permissionValue;
        private readonly IPermissionService _permissionService;

        public LinkQueriesToCadIncidentsPermissionCondition(INode sourceNode,
            LinkQueriesToCadIncidentsPermission permissionValue, IFeatureService featureService,
            IPermissionService permissionService
        ) : base(sourceNode, featureService)
        {
            _permissionValue = permissionValue;
            _permissionService = permissionService;
        }

        protected override bool Evaluate()
        {
            // Uses equality, so the condition matches one exact permission setting rather than a
            // minimum level.
            return _permissionService.CadPermissions.LinkQueries == _permissionValue;
        }
    }
}
