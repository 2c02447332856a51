/*
 * Contract for a field that holds child fields and may be tied to an entity workflow. It exposes
 * that workflow's entity search, lets callers unlink or dismiss the entity or undo a dismissal,
 * and finds child fields bound to a workflow item. It is also sealable, so it reports when it
 * becomes read-only, and an entity sink, so entity data can be copied into it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// A field that can contain other fields as children underneath it.
/// </summary>
public interface ICompositeField : ICompositeNode<IField>, IField, IIsSealable, IEntitySink
{
    public string ID { get; }

    IRichTextSectionMeta RichTextSectionMeta { get; }

    public string MasterIndexId { get; }

    public IEntityWorkflow? EntityWorkflow { get; }

    /// <summary>
    /// Null whenever there is no entity workflow; implementers get this default body unless they
    /// override it.
    /// </summary>
    public IEntitySearch? EntitySearch => EntityWorkflow?.Search;

    public void UnlinkEntity();

    public void DismissEntity();

    /// <summary>
    /// Undoes any dismissal of an entity record.
    /// </summary>
    public void UndoDismissEntity();

    public IReadOnlyList<IPrimitiveField> GetChildWorkflowFields(WorkflowBindingItem workflowBindingType);

    /// <summary>
    /// Gets the person, vehicle, location, or organization associated to the field. Returns null if the field does not have a single master entity associated with it.
    /// </summary>
    public MasterEntity? GetMasterEntity();

    public IEntityMetadata? GetEntityMetadata();
    
    /// <summary>
    /// Updates the field type of the current field to the specified type.
    /// </summary>
    /// <param name="itemType">The new type that the field should scan against for validation.</param>
    public void UpdateType(IListFieldItemType itemType);
}
