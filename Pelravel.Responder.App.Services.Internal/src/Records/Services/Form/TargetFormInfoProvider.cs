/*
 * Builds the target-form description for a form name from the available spec, the entity map and
 * the workflow provider.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Services;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form
{
    public class TargetFormInfoProvider(
        IWorkflowProvider workflowProvider,
        IEntitiesProvider entitiesProvider,
        ISpecService specService)
        : ITargetFormInfoProvider
    {
        private ISpecService _specService = specService;

        public IEntitiesProvider EntitiesProvider { get; } = entitiesProvider;
        public IWorkflowProvider WorkflowProvider { get; } = workflowProvider;

        public TargetFormInfo GetTargetFormInfo(string formName)
        {
            // A name missing from the spec gives a TargetFormInfo that carries only the name.
            if (_specService.AvailableSpec.Forms.TryGetValue(formName, out var form) == false)
            {
                return new TargetFormInfo(formName);
            }

            // The TryGetValue result is ignored. A missing entity entry or a null workflow map is
            // passed on as an empty collection instead of null.
            this.EntitiesProvider.FormNameToEntityMap.TryGetValue(formName, out var entityInfo);
            var workflows = this.WorkflowProvider.GetWorkflowInfoByFormName(formName);

            return new TargetFormInfo(form,
                entityInfo ?? new List<EntityInfo>(),
                workflows ?? new Dictionary<WorkflowBindingItem, WorkflowInfo>());
        }
    }
}
