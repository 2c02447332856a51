/*
 * Creates entity workflows for an optional master entity, either at once or as a delegate that
 * creates one each time it is invoked.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public interface IEntityWorkflowFactory
{
    IInternalEntityWorkflow Create(MasterEntity? masterEntity);
    Func<IInternalEntityWorkflow> CreateFactory(MasterEntity? masterEntity);
}
