/*
 * A composite form field bound to a record, which owns a set of child fields, a meta object and an
 * optional entity workflow. The meta object holds the entity identity, the link state and the
 * sealed state. Most lifecycle calls go to every child first and then to the meta: loading
 * defaults, resetting, loading values and saving values. The meta is loaded and saved only for
 * Exemplar bindings. Populated, default and complete state come from the children; completeness
 * and blocked stages also include the workflow's entity search. Activation subscribes to search
 * and child events so completeness is recalculated and child value changes bubble up, and
 * deactivation removes those same handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.ValueSource;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public abstract class BaseRecordCompositeField : BaseBoundCompositeField<IInternalField, IField, IRecordBinding>,
        IInternalCompositeField, ICompositeField, ISealableInternalField, IEntitySource
    {
        /// <summary>
        /// Set once in the constructor and exposed through ChildrenInternal; every fan-out
        /// operation below iterates this collection.
        /// </summary>
        private readonly IReadOnlyCollection<IInternalField> _fields;
        private readonly IInternalEntityWorkflow _entityWorkflow;
        /// <summary>
        /// A new instance is created for each field. It holds the ID, the index IDs, the seal state
        /// and the entity link state that this class reads and changes.
        /// </summary>
        private readonly IInternalCompositeFieldMeta _meta;

        public abstract IEntityData GetEntityData();

        public abstract MasterEntity? GetMasterEntity();

        /// <summary>
        /// Both sealed-state events forward add and remove to the meta, so a handler attached here
        /// is stored on the meta's event.
        /// </summary>
        public event Base.Updates.InternalUpdateEvent<IFormUpdateContext> InternalIsSealedChanged
        {
            add => _meta.InternalIsSealedChanged += value;
            remove => _meta.InternalIsSealedChanged -= value;
        }

        public event EventHandler IsSealedChanged
        {
            add => _meta.IsSealedChanged += value;
            remove => _meta.IsSealedChanged -= value;
        }

        protected BaseRecordCompositeField(ILogger<BaseRecordCompositeField> logger, IFieldContext context,
            IRecordCompositeFieldConfig fieldConfig, DataType dataType) :
            base(logger, context, fieldConfig, dataType)
        {
            _fields = CreateChildFields(context, fieldConfig);
            _entityWorkflow = fieldConfig.EntityWorkflow;
            _meta = new CompositeFieldMeta(context.PathUtils);
        }

        /// <summary>
        /// When the config carries ready-made ChildFields they are copied with ToList and
        /// ChildConfigs is ignored, even if that list is empty. Only a null ChildFields sends
        /// creation through the field factory.
        /// </summary>
        private static IReadOnlyCollection<IInternalField> CreateChildFields(IFieldContext context,
            IRecordCompositeFieldConfig fieldConfig) =>
            fieldConfig.ChildFields?.ToList() ?? context.FieldFactory.CreateFields(fieldConfig.ChildConfigs);

        protected IInternalCompositeFieldMeta Meta => _meta;

        public override IReadOnlyCollection<IInternalField> ChildrenInternal => _fields;

        public string? ID => _meta.Id;
        public string? MasterIndexId => _meta.MasterIndexId;
        public string? CentralIndexId => _meta.CentralIndexId;
        public bool IsSealed => _meta.IsSealed;

        public IEntityWorkflow? EntityWorkflow => _entityWorkflow;
        public IInternalEntityWorkflow? EntityWorkflowInternal => _entityWorkflow;
        public IInternalEntitySearch? InternalEntitySearch => _entityWorkflow?.InternalEntitySearch;

        /// <summary>
        /// Returns the first primitive field registered for the workflow binding. It returns null
        /// when the binding is absent or its list is null or empty.
        /// </summary>
        public IInternalField? GetChildWorkflowField(WorkflowBindingItem workflowBinding) =>
            WorkflowFields.TryGetValue(workflowBinding,
                out List<IInternalPrimitiveField>? internalPrimitiveFields)
                ? internalPrimitiveFields?.FirstOrDefault()
                : null;

        /// <summary>
        /// Unlike GetChildWorkflowField, a binding that is not registered yields a fresh empty list
        /// instead of null. A registered list is returned as stored.
        /// </summary>
        public IReadOnlyList<IPrimitiveField>? GetChildWorkflowFields(WorkflowBindingItem workflowBindingType)
        {
            return WorkflowFields.TryGetValue(workflowBindingType,
                out List<IInternalPrimitiveField>? filedPrimitiveFields)
                ? filedPrimitiveFields
                : new List<IInternalPrimitiveField>();
        }

        /// <summary>
        /// Edit supplies the update context. Undoing a dismissal puts the link state back to
        /// Undiscovered rather than restoring any earlier link.
        /// </summary>
        public void UndoDismissEntity() =>
            Edit(c => _meta.SetEntityLinkState(EntityLinkState.Undiscovered, c));

        public void DismissEntity() =>
            Edit(c => _meta.SetEntityLinkState(EntityLinkState.Dismissed, c));

        /// <summary>
        /// Resets only the meta's entity data. Child field values loaded from the entity are left
        /// in place.
        /// </summary>
        public void UnlinkEntity() =>
            Edit(context => _meta.ResetToDefaultValue(context));

        /// <summary>
        /// Children recalculate their effective mode before the base handler runs, so the base sees
        /// the children's updated modes.
        /// </summary>
        protected override void OnEffectiveModeChanged(IFormUpdateContext context)
        {
            ChildrenInternal.ForEach(field => field.RecalculateEffectiveMode(context));
            base.OnEffectiveModeChanged(context);
        }

        /// <summary>
        /// The base call comes first so this node's own parent and root are set before the meta and
        /// the children are initialised. Each child receives this field as its parent.
        /// </summary>
        public override void InitialiseParentAndRoot(IInternalNode parent, IInternalRootNode root)
        {
            base.InitialiseParentAndRoot(parent, root);
            _meta.InitializeParent(this);
            ChildrenInternal.ForEach(child => child.InitialiseParentAndRoot(this, root));
        }
        public override void LoadDefaultValue(IFormUpdateContext context)
        {
            ChildrenInternal.ForEach(child => child.LoadDefaultValue(context));
            _meta.LoadDefaultValue(context);
        }

        public override void ResetToDefaultValue(IFormUpdateContext context)
        {
            ChildrenInternal.ForEach(child => child.ResetToDefaultValue(context));
            _meta.ResetToDefaultValue(context);
        }

        /// <summary>
        /// Children load under every binding type using their own bindings. The record binding
        /// argument is used only by the meta, and only for Exemplar loads.
        /// </summary>
        public override void LoadValue(JToken root, BindingType bindingType, IRecordBinding? binding,
            NodeLoadOptions nodeLoadOptions, IFormUpdateContext context)
        {
            ChildrenInternal.ForEach(x => x.LoadValue(root, bindingType, nodeLoadOptions, context));
            if (bindingType == BindingType.Exemplar)
            {
                _meta.LoadValues(root, binding, context);
            }
        }

        protected override void SaveValue(JToken root, BindingType bindingType, IRecordBinding? binding,
            NodeSaveOptions nodeSaveOptions)
        {
            ChildrenInternal.ForEach(x => x.SaveValue(root, bindingType, nodeSaveOptions));
            if (bindingType == BindingType.Exemplar)
            {
                _meta.SaveValues(root, binding, nodeSaveOptions);
            }
        }

        /// <summary>
        /// True if any child is populated, so a field with no children is never populated.
        /// </summary>
        protected override bool CalculateIsPopulated()
        {
            return ChildrenInternal.Any(field => field.IsPopulated);
        }

        /// <summary>
        /// CompletenessStage values are combined with bitwise OR. When there is no workflow, no
        /// search or no search issue, the extra term is 0 and the base stages pass through
        /// unchanged.
        /// </summary>
        protected override CompletenessStage CalculateBlockedFor()
        {
            return base.CalculateBlockedFor() | EntityWorkflowBlockedStages();
        }

        private CompletenessStage EntityWorkflowBlockedStages() =>
            _entityWorkflow?.InternalEntitySearch?.SearchIssue?.BlockedStages ?? 0;

        /// <summary>
        /// All returns true on an empty collection, so a field with no children counts as default.
        /// </summary>
        protected override bool CalculateIsDefault()
        {
            return ChildrenInternal.All(field => field.IsDefault);
        }

        /// <summary>
        /// After the workflow is activated, completeness is recalculated at once so the current
        /// search state is reflected without waiting for the next change event.
        /// </summary>
        public override void Activate(IFormUpdateContext context)
        {
            base.Activate(context);

            if (_entityWorkflow != null)
            {
                _entityWorkflow.Activate(this, context);
                _entityWorkflow.InternalEntitySearch.InternalCompleteStatusChanged += RecalculateCompleteness;
                RecalculateCompleteness(context);
            }
        }

        /// <summary>
        /// Teardown mirrors Activate in reverse. The search handler is removed before the workflow
        /// is deactivated, and the base runs last.
        /// </summary>
        public override void Deactivate(IFormUpdateContext context)
        {
            if (_entityWorkflow != null)
            {
                _entityWorkflow.InternalEntitySearch.InternalCompleteStatusChanged -= RecalculateCompleteness;
                _entityWorkflow?.Deactivate();
            }

            base.Deactivate(context);
        }

        /// <summary>
        /// Each active child's completeness changes trigger a recalculation here, and its value
        /// changes are re-raised as this field's value change. OnChildDeactivated must detach the
        /// same two handlers, or a reactivated child would fire twice.
        /// </summary>
        public override void OnChildActivated(IInternalField child, IFormUpdateContext context)
        {
            base.OnChildActivated(child, context);
            child.InternalCompleteStatusChanged += RecalculateCompleteness;
            child.InternalValueChanged += FireValueChanged;
        }

        public override void OnChildDeactivated(IInternalField child, IFormUpdateContext context)
        {
            base.OnChildDeactivated(child, context);
            child.InternalCompleteStatusChanged -= RecalculateCompleteness;
            child.InternalValueChanged -= FireValueChanged;
        }

        public override bool ContainsText(string textFilter) =>
            ChildrenInternal.Any(child => child.ContainsText(textFilter));


        /// <summary>
        /// The field is incomplete while the entity search is incomplete. When there is no workflow
        /// or no search, only the base result counts.
        /// </summary>
        protected override bool CalculateIsComplete() =>
            base.CalculateIsComplete() && (_entityWorkflow?.InternalEntitySearch?.IsComplete ?? true);

        /// <summary>
        /// Presence of an RMS entity is judged solely by MasterIndexId. Plain equality means a null
        /// id matches a field with no master index ID.
        /// </summary>
        public override bool ContainsRmsEntity() => MasterIndexId != null;

        public override bool ContainsRmsEntity(string id) => MasterIndexId == id;

        /// <summary>
        /// The meta takes the entity first, so ID already reflects the new entity when it is
        /// returned. The entity's data is then loaded into the children as a Primary load, so the
        /// Exemplar-only meta branch of LoadValue does not run.
        /// </summary>
        protected override string SetEntityData(IEntityData entity, NodeLoadOptions loadOptions,
            IFormUpdateContext context)
        {
            _meta.SetEntityData(entity, context);

            LoadValue(entity.Data, BindingType.Primary, loadOptions, context);

            return ID;
        }

        public IEntityMetadata GetEntityMetadata() => _meta.GetEntityMetadata();
    }
}
