/*
 * Provides a composite field that owns a collection of child nodes and carries its own lifecycle
 * down to them. Children are held as the internal node type and handed out unchanged through the
 * external Children view. Activation runs the field's own base activation first, then activates
 * each child, then recomputes completeness, and only then fires InternalChildrenActivated.
 * Deactivation, save preparation, visiting and disposal are also passed down to every child.
 * Loading entity data either opens its own edit or uses a supplied update context, and the
 * entity-specific load is left to derived classes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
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

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    /// <summary>
    /// The internal child type must be a class that is both the external node type and an
    /// IInternalNode, so one collection can serve both Children and ChildrenInternal.
    /// </summary>
    public abstract class BaseCompositeField<TChildInternal, TChildExternal> : BaseField, ICompositeNode<TChildExternal>,
        IInternalCompositeNode<TChildInternal>
        where TChildInternal : class, TChildExternal,
        IInternalNode where TChildExternal : INode
    {
        public abstract IReadOnlyCollection<TChildInternal> ChildrenInternal { get; }

        public event InternalUpdateEvent<IFormUpdateContext>? InternalChildrenActivated;

        protected BaseCompositeField(
            ILogger<BaseCompositeField<TChildInternal, TChildExternal>> logger,
            IFieldContext context,
            ICompositeFieldConfig fieldConfig,
            DataType dataType
        ) : base(logger, context, fieldConfig, dataType, CreateValidationBehaviour(context,fieldConfig))
        {
        }

        /// <summary>
        /// Static because it runs inside the base-constructor call, before this instance exists;
        /// the behaviour comes from the factory using only the configured custom validators, with
        /// null passed for the second argument.
        /// </summary>
        private static IValidationBehaviour? CreateValidationBehaviour(IFieldContext context, ICompositeFieldConfig fieldConfig) =>
            context.BehaviourFactory.CreateFieldValidationBehaviour(fieldConfig.CustomValidators, null);

        public IReadOnlyCollection<TChildExternal> Children => ChildrenInternal;

        public abstract bool ContainsRmsEntity();

        public abstract bool ContainsRmsEntity(string masterIndexId);

        public override void Activate(IFormUpdateContext context)
        {
            base.Activate(context);

            // Each child goes through the overridable OnChildActivated hook, so a derived field
            // can wrap or filter a child's activation.
            ChildrenInternal.ForEach(x => OnChildActivated(x, context));

            // Completeness is recomputed only after every child is active, and the event fires
            // last, so listeners see activated children and current completeness.
            RecalculateCompleteness(context);

            context.FireEvent(InternalChildrenActivated);
        }

        public override void Deactivate(IFormUpdateContext context)
        {
            base.Deactivate(context);

            ChildrenInternal.ForEach(x => OnChildDeactivated(x, context));
        }

        public override void PrepareSaveValue(IFormUpdateContext context)
        {
            // The base field's own save preparation is not called; saving is driven entirely by
            // the children.
            ChildrenInternal.ForEach(x => x.PrepareSaveValue(context));
        }

        public virtual void OnChildActivated(TChildInternal child, IFormUpdateContext context)
        {
            child.Activate(context);
        }

        public virtual void OnChildDeactivated(TChildInternal child, IFormUpdateContext context)
        {
            child.Deactivate(context);
        }

        public virtual TChildExternal? GetChildByName(string name)
        {
            return Children.FirstOrDefault(child => child.Name == name);
        }

        /// <summary>
        /// The context-free overloads open their own edit and first tell the root node about the
        /// copied entity, while the overload taking a context skips that notice and loads directly;
        /// every path here except SetEntityDataWithoutOverwrite uses the always-overwrite option.
        /// </summary>
        public string SetEntityData(IEntityData entity) => Edit(context => SetAndRecordEntityData(entity, NodeLoadOptions.EntityLoadAlwaysOverwrite, context));

        public string SetEntityData(IFormUpdateContext context, IEntityData entity) => SetEntityData(entity, NodeLoadOptions.EntityLoadAlwaysOverwrite, context);

        public string SetEntityDataWithoutOverwrite(IEntityData entity) =>
            Edit(context => SetAndRecordEntityData(entity, NodeLoadOptions.EntityLoadStandardOverwrite, context));

        protected string SetAndRecordEntityData(IEntityData entity, NodeLoadOptions loadOptions, IFormUpdateContext context)
        {
            // The root hears about the copy before any child value changes, so its handling runs
            // ahead of the load.
            RootNodeInternal.OnEntityCopied(entity, context);

            return SetEntityData(entity, loadOptions, context);
        }

        protected abstract string SetEntityData(IEntityData entity, NodeLoadOptions loadOptions, IFormUpdateContext context);

        protected override void VisitChildren(NodeVisitor visitor)
        {
            // The field's own visit comes before its children's, so a visitor walks the tree
            // parent-first.
            base.VisitChildren(visitor);
            ChildrenInternal.ForEach(child => child.Accept(visitor));
        }

        public override void Dispose()
        {
            // Children are disposed before the field's own resources.
            ChildrenInternal.ForEach(child => child.Dispose());
            base.Dispose();
        }
    }
}
