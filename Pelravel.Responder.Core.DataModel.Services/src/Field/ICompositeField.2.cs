/*
 * Contract for fields that own child fields and may be tied to an entity: it exposes the entity
 * workflow, unlink, dismiss and undo-dismiss actions, workflow-bound child lookup and entity
 * metadata.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that has child fields
/// </summary>
public interface ICompositeField : ICompositeNode<IField>, IField, IIsSealable
{
    string ID { get; }

    string? MasterIndexId { get; }
    /// <summary>
    /// Default interface member: EntitySearch is null whenever EntityWorkflow is null, so
    /// implementers need not define it.
    /// </summary>
    public IEntitySearch? EntitySearch => EntityWorkflow?.Search;
    IEntityWorkflow? EntityWorkflow { get; }
    void UnlinkEntity();
    void DismissEntity();
    void UndoDismissEntity();

    IReadOnlyList<IPrimitiveField> GetChildWorkflowFields(WorkflowBindingItem workflowBindingType);
    MasterEntity? GetMasterEntity();
    IEntityMetadata? GetEntityMetadata();
}
