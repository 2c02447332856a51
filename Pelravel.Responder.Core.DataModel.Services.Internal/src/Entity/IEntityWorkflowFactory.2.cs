/*
 * Builds entity workflows for a master entity kind, immediately or as a deferred delegate; null
 * means that kind has no workflow.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public interface IEntityWorkflowFactory
{
    IInternalEntityWorkflow? Create(MasterEntity? masterEntity);

    Func<IInternalEntityWorkflow?> CreateFactory(MasterEntity? masterEntity);
}
