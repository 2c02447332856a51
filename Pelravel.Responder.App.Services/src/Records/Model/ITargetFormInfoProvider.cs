/*
 * Combines the entity and workflow providers, and resolves target form info for a form name.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;

namespace Pelravel.Responder.App.Services.Records.Model;
public interface ITargetFormInfoProvider
{
    IEntitiesProvider EntitiesProvider { get; }
    IWorkflowProvider WorkflowProvider { get; }
    TargetFormInfo GetTargetFormInfo(string formName);
}
