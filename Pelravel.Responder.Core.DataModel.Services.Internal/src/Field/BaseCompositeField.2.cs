/*
 * Propagates a field's lifecycle down to its children. Activate first runs BaseField's own
 * activation, then activates each child through the overridable OnChildActivated hook,
 * recalculates completeness and finally fires InternalChildrenActivated through the update
 * context. Deactivate, visiting and Dispose also walk ChildrenInternal. The public entity-loading
 * overloads run inside Edit, tell the root node that an entity was copied, and then hand off to
 * the abstract SetEntityData that each subclass implements.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.StructureElements.StructureNodes.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Collections.Generic;
using System.Linq;


namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

/// <summary>
///     A composite field is a field that contains other fields/composite fields
///     All non-simple fields are composite
/// </summary>
public abstract class BaseCompositeField<TChildInternal, TChildExternal> 
    : BaseField, ICompositeNode<TChildExternal>, IInternalCompositeNode<TChildInternal>, IEntitySink 
        where TChildInternal : class, TChildExternal, IInternalNode 
        where TChildExternal : INode
{

#pragma warning disable IDE0052
    /// <summary>
    /// Static so it can be evaluated inside the base constructor call, before this instance exists.
    /// It passes the config's custom validators and null as the second argument.
    /// </summary>
    private static IValidationBehaviour CreateValidationBehaviour(IFieldContext context, ICompositeFieldConfig fieldConfig)
#pragma warning restore IDE0052
    {
        return context.BehaviourFactory.CreateFieldValidationBehaviour(fieldConfig.CustomValidators, null);
    }

    protected BaseCompositeField(ILogger<BaseCompositeField<TChildInternal, TChildExternal>> logger, IFieldContext context, ICompositeFieldConfig fieldConfig, DataType dataType)
        : base(logger, context, fieldConfig, dataType, CreateValidationBehaviour(context, fieldConfig))
    {
    }

    /// <summary>
    /// Returns the ChildrenInternal collection itself. This works because TChildInternal is a
    /// reference type derived from TChildExternal and IReadOnlyCollection is covariant.
    /// </summary>
    public IReadOnlyCollection<TChildExternal> Children => ChildrenInternal;

    public abstract IReadOnlyCollection<TChildInternal> ChildrenInternal { get; }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // Children are activated only after this field's own base activation has completed.
        ChildrenInternal.ForEach(x => OnChildActivated(x, context));
        // Completeness is computed again here because BaseField.Activate already computed it
        // before any child was active.
        RecalculateCompleteness(context);

        // The event is raised through the update context rather than invoked directly.
        context.FireEvent(InternalChildrenActivated);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        // As in Activate, the field's own base step runs before the children are handled.
        ChildrenInternal.ForEach(x => OnChildDeactivated(x, context));
    }

    public event InternalUpdateEvent<IFormUpdateContext> InternalChildrenActivated;

    public virtual void OnChildActivated(TChildInternal child, IFormUpdateContext context)
    {
        child.Activate(context);
    }

    public virtual void OnChildDeactivated(TChildInternal child, IFormUpdateContext context)
    {
        child.Deactivate(context);
    }

    /// <summary>
    /// Linear search that returns the first match, so with duplicate names the earliest child wins.
    /// Returns default (null for reference types) when no child matches.
    /// </summary>
    public virtual TChildExternal GetChildByName(string name) => Children.FirstOrDefault(child => child.Name == name);

    /// <summary>
    /// Opens its own edit, notifies the root of the copy and loads the data with ReplaceData.
    /// </summary>
    public string SetEntityData(IEntityData entity) => Edit(context => SetAndRecordEntityData(entity, NodeLoadOptions.ReplaceData, context));

    /// <summary>
    /// Uses the caller's context and skips RootNodeInternal.OnEntityCopied, so the copy is not
    /// recorded.
    /// </summary>
    public string SetEntityData(IFormUpdateContext context, IEntityData entity) => SetEntityData(entity, NodeLoadOptions.ReplaceData, context);

    /// <summary>
    /// Same as the replacing overload, but loads with UpdateData instead of ReplaceData.
    /// </summary>
    public string SetEntityDataWithoutOverwrite(IEntityData entity) => Edit(context => SetAndRecordEntityData(entity, NodeLoadOptions.UpdateData, context));

    protected string SetAndRecordEntityData(IEntityData entity, NodeLoadOptions loadOptions, IFormUpdateContext context)
    {
        // The root is notified before any data is applied to this field or its children.
        RootNodeInternal.OnEntityCopied(entity, context);
        return SetEntityData(entity, loadOptions, context);
    }

    /// <summary>
    ///     Set the provided entity data into this field and all child fields
    ///     Returns null if it is able to fully set the data, otherwise returns a string to indicate the reason why the setting could not be completed
    /// </summary>
    /// <remarks> <see cref="BaseField.VisitChildren"/></remarks>
    /// <param name="loadOptions"></param>
    /// <returns></returns>
#pragma warning disable IDE0060
    protected abstract string SetEntityData(IEntityData entity, NodeLoadOptions loadOptions, IFormUpdateContext context);
#pragma warning restore IDE0060

    protected override void VisitChildren(NodeVisitor visitor)
    {
        base.VisitChildren(visitor);
        // Visitors reach the base node first and then each child in collection order.
        ChildrenInternal.ForEach(child => child.Accept(visitor));
    }

    public abstract bool ContainsRmsEntity(string masterIndexId);

    public abstract bool ContainsRmsEntity();

    public override void Dispose()
    {
        // Children are disposed before this field releases its own resources.
        ChildrenInternal.ForEach(child => child.Dispose());
        base.Dispose();
    }
}
