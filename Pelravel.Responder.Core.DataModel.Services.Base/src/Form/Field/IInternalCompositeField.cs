/*
 * Internal composite field that combines the public composite contract with the internal field,
 * sealing and entity source roles, and exposes its entity workflow and entity search.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System.Collections.Immutable;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalCompositeField : ICompositeField, IInternalField, ISealableInternalField, IEntitySource
{
    /// <summary>
    /// Looks up a child field by workflow binding item; the result is null-annotated, so a binding
    /// with no matching child must be handled.
    /// </summary>
    IInternalField? GetChildWorkflowField(WorkflowBindingItem workflowBinding);
    /// <summary>
    /// Nullable, so a composite may have no central index id.
    /// </summary>
    string? CentralIndexId { get; }
    IInternalEntityWorkflow? EntityWorkflowInternal { get; }
    IInternalEntitySearch? InternalEntitySearch { get; }
}
