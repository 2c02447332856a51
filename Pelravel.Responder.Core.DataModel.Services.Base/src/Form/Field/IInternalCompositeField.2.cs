/*
 * Internal view of a composite field: a sealable internal field and entity source that may carry
 * an entity workflow and an entity search, and that looks up a child field by workflow binding,
 * possibly finding none.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalCompositeField : ICompositeField, IInternalField, ISealableInternalField, IEntitySource
{
    string CentralIndexId { get; }
    IInternalEntityWorkflow? EntityWorkflowInternal { get; }
    /// <summary>
    /// Both are nullable here, unlike IInternalEntityWorkflow.InternalEntitySearch, so callers must
    /// check for null.
    /// </summary>
    IInternalEntitySearch? InternalEntitySearch { get; }

    IInternalField? GetChildWorkflowField(WorkflowBindingItem workflowBinding);
}
