/*
 * Groups a configured set of child fields into one record section and adds entity metadata and an
 * optional entity workflow on top of them. The constructor chooses a rich-text meta for
 * Narrative and Note sections and a standard meta for every other case. Only the
 * standard meta carries master-index ids, sealing and link state, so those members return null or
 * false for rich-text sections. Load, save, default and reset calls reach every child first and
 * then the meta, while Activate and Deactivate add and remove the completeness subscriptions in
 * pairs.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public abstract class BaseRecordCompositeField
    : BaseBoundCompositeField<IInternalField, IField, IRecordBinding>
    , IInternalCompositeField
  {
    /// <summary>
    /// Children are either handed over by the config or built by the field factory; see
    /// CreateChildFields.
    /// </summary>
    private readonly IReadOnlyCollection<IInternalField> _fields;
    private readonly IInternalEntityWorkflow _entityWorkflow;
    private readonly IInternalStandardCompositeFieldMeta? _standardMeta;
    private readonly RichTextCompositeFieldMeta? _richTextMeta;
    private readonly IInternalCompositeFieldMeta _meta;

    public abstract IEntityData? GetEntityData();

    protected BaseRecordCompositeField(
      ILogger<BaseRecordCompositeField> logger,
      IFieldContext context,
      IRecordCompositeFieldConfig fieldConfig,
      DataType dataType)
      : base(logger, context, fieldConfig, dataType)
    {
      _fields = CreateChildFields(context, fieldConfig);
      _entityWorkflow = fieldConfig.EntityWorkflow;
      MasterEntity = fieldConfig.MasterEntity;
      // Exactly one of _richTextMeta and _standardMeta is set here, and _meta always points at
      // that one. MasterEntity.Value cannot throw in the first branch because both cases match a
      // non-null value.
      switch (MasterEntity)
      {
        case Configuration.Models.Shared.MasterEntity.Narrative:
        case Configuration.Models.Shared.MasterEntity.Note:
          _richTextMeta = new RichTextCompositeFieldMeta(
            FieldContext,
            MasterEntity.Value,
            fieldConfig.ItemType);
          _meta = _richTextMeta;
          break;
        // A null MasterEntity also lands here, so the standard meta is built with null.
        default:
          _standardMeta = new StandardCompositeFieldMeta(FieldContext, MasterEntity);
          _meta = _standardMeta;
          break;
      }


    }

    private static IReadOnlyCollection<IInternalField> CreateChildFields(
      IFieldContext context,
      IRecordCompositeFieldConfig fieldConfig)
    {
      // Ready-made children are copied into a new list. Only when ChildFields is null does the
      // factory build the children from ChildConfigs.
      return fieldConfig.ChildFields?.ToList()
             ?? context.FieldFactory.CreateFields(fieldConfig.ChildConfigs);
    }

    protected IInternalCompositeFieldMeta Meta => _meta;

    protected IInternalStandardCompositeFieldMeta? StandardMeta => _standardMeta;

    public IRichTextSectionMeta? RichTextSectionMeta => _richTextMeta;

    public override IReadOnlyCollection<IInternalField> ChildrenInternal => _fields;

    public MasterEntity? MasterEntity { get; }

    public virtual MasterEntity? GetMasterEntity() => MasterEntity;

    public string ID => _meta.Id;

    public string? MasterIndexId => _standardMeta?.MasterIndexId;

    public string? CentralIndexId => _standardMeta?.CentralIndexId;

    public bool IsSealed => _standardMeta?.IsSealed ?? false;

    /// <summary>
    /// On a rich-text section the standard meta is null, so the handler is dropped silently and
    /// will never be raised.
    /// </summary>
    public event InternalUpdateEvent<IFormUpdateContext> InternalIsSealedChanged
    {
      add
      {
        if (_standardMeta is not null)
        {
          _standardMeta.InternalIsSealedChanged += value;
        }
      }
      remove
      {
        if (_standardMeta is not null)
        {
          _standardMeta.InternalIsSealedChanged -= value;
        }
      }
    }

    /// <summary>
    /// Same as above: subscribing on a rich-text section has no effect.
    /// </summary>
    public event EventHandler? IsSealedChanged
    {
      add
      {
        if (_standardMeta is not null)
        {
          _standardMeta.IsSealedChanged += value;
        }
      }
      remove
      {
        if (_standardMeta is not null)
        {
          _standardMeta.IsSealedChanged -= value;
        }
      }
    }


    public IEntityWorkflow? EntityWorkflow => _entityWorkflow;

    public IInternalEntityWorkflow? EntityWorkflowInternal => _entityWorkflow;


    public IInternalEntitySearch? InternalEntitySearch => _entityWorkflow?.InternalEntitySearch;


    /// <summary>
    /// Only rich-text sections change here; for a standard section the edit runs with an action
    /// that does nothing.
    /// </summary>
    public void UpdateType(IListFieldItemType choice)
    {
      Edit(c => { _richTextMeta?.SetNarrativeType(choice.Id, c); });
    }


    /// <summary>
    /// Returns the first workflow field for the binding. It returns null when the binding has no
    /// entry, when the entry is null, or when the list is empty.
    /// </summary>
    public IInternalField? GetChildWorkflowField(WorkflowBindingItem workflowBinding)
    {
      return WorkflowFields.TryGetValue(workflowBinding, out var workflowFields)
             && workflowFields != null
        ? workflowFields.FirstOrDefault()
        : null;
    }

    /// <summary>
    /// A binding with no entry yields a new empty list rather than null.
    /// </summary>
    public IReadOnlyList<IPrimitiveField> GetChildWorkflowFields(WorkflowBindingItem workflowBindingType)
    {
      return WorkflowFields.TryGetValue(workflowBindingType, out var workflowFields)
        ? workflowFields
        : new List<IInternalPrimitiveField>();
    }

    /// <summary>
    /// Link-state changes touch only the standard meta; on rich-text sections the edit does
    /// nothing.
    /// </summary>
    public void UndoDismissEntity()
    {
      Edit(c => { _standardMeta?.SetEntityLinkState(EntityLinkState.Linked, c); });
    }

    public void DismissEntity()
    {
      Edit(c => { _standardMeta?.SetEntityLinkState(EntityLinkState.Dismissed, c); });
    }

    /// <summary>
    /// Resets only the meta to its default, which drops the entity link state and ids. Child field
    /// values are left as they are.
    /// </summary>
    public void UnlinkEntity()
    {
      Edit(context =>
      {
        _standardMeta?.ResetToDefaultValue(context);
      });
    }

    public override void RecalculateEffectiveMode(IFormUpdateContext context)
    {
      // A rich-text section that cannot be edited is forced to ReadOnly, and the base calculation
      // is skipped entirely.
      if (IsReadonlyRichTextEntity())
      {
        SetEffectiveMode(new FieldMode(FormMode.ReadOnly), context);
        return;
      }

      base.RecalculateEffectiveMode(context);
    }

    protected bool IsReadonlyRichTextEntity()
      => RichTextSectionMeta is { CanEdit: false };

    public override void SetEffectiveMode(FieldMode mode, IFormUpdateContext context)
    {
      SetEffectiveMode(mode, false, context);
    }

    /// <summary>
    /// Every child recalculates after a mode change on this section, because the children derive
    /// their own mode from this one.
    /// </summary>
    protected override void OnEffectiveModeChanged(IFormUpdateContext context)
    {
      ChildrenInternal.ForEach(field => field.RecalculateEffectiveMode(context));

      base.OnEffectiveModeChanged(context);
    }

    public override void InitialiseParentAndRoot(IInternalNode parent, IInternalRootNode root)
    {
      // Base runs first so this node has its parent and root before the meta and the children are
      // pointed at it.
      base.InitialiseParentAndRoot(parent, root);
      _meta.InitializeParent(this);

      ChildrenInternal.ForEach(child => child.InitialiseParentAndRoot(this, root));
    }

    public override void LoadDefaultValue(IFormUpdateContext context)
    {
      // Children are loaded before the meta, matching the order used for reset, load and save.
      ChildrenInternal.ForEach(child => child.LoadDefaultValue(context));
      _meta.LoadDefaultValue(context);
    }

    public override void ResetToDefaultValue(IFormUpdateContext context)
    {
      ChildrenInternal.ForEach(child => child.ResetToDefaultValue(context));
      _meta.ResetToDefaultValue(context);
    }

    public override void LoadValue(
      JToken root,
      BindingType bindingType,
      IRecordBinding binding,
      NodeLoadOptions nodeLoadOptions,
      IFormUpdateContext context)
    {
      // Children receive only ChildOptions. The meta values are read from the same root only when
      // LoadMeta is set.
      ChildrenInternal.ForEach(
        x => x.LoadValue(
          root,
          bindingType,
          nodeLoadOptions.ChildOptions,
          context));

      if (nodeLoadOptions.LoadMeta)
      {
        _meta.LoadValues(root, binding, context);
      }
    }

    protected override void SaveValue(
      JToken root,
      BindingType bindingType,
      IRecordBinding binding,
      NodeSaveOptions nodeSaveOptions)
    {
      // As with loading, children always save, and the meta writes only when SaveMeta is set.
      ChildrenInternal.ForEach(
        x => x.SaveValue(
          root,
          bindingType,
          nodeSaveOptions.ChildOptions));

      if (nodeSaveOptions.SaveMeta)
      {
        _meta.SaveValues(root, binding, nodeSaveOptions);
      }
    }


    /// <summary>
    /// True as soon as any child is populated. A section with no children is never populated.
    /// </summary>
    protected override bool CalculateIsPopulated()
      => ChildrenInternal.Any(field => field.IsPopulated);

    /// <summary>
    /// Stages are combined with a bitwise OR, so a search issue can add blocked stages to the base
    /// result but never remove any.
    /// </summary>
    protected override CompletenessStage CalculateBlockedFor()
      => base.CalculateBlockedFor()
         | EntityWorkflowBlockedStages();

    private CompletenessStage EntityWorkflowBlockedStages()
      => _entityWorkflow?.InternalEntitySearch?.SearchIssue?.BlockedStages
         ?? CompletenessStage.None;

    /// <summary>
    /// All returns true on an empty collection, so a section without children counts as default.
    /// </summary>
    protected override bool CalculateIsDefault()
      => ChildrenInternal.All(field => field.IsDefault);

    public override void Activate(IFormUpdateContext context)
    {
      base.Activate(context);
      if (_entityWorkflow is not null)
      {
        _entityWorkflow.Activate(this, context);
        // Search status changes now trigger a completeness recalculation. The immediate call that
        // follows picks up the current status without waiting for the first event.
        _entityWorkflow.InternalEntitySearch!.InternalCompleteStatusChanged += RecalculateCompleteness;
        RecalculateCompleteness(context);
      }

      _meta.Activate(context);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
      // Undoes Activate: unsubscribes before deactivating the workflow, then deactivates the meta,
      // and calls base last.
      if (_entityWorkflow is not null)
      {
        _entityWorkflow.InternalEntitySearch!.InternalCompleteStatusChanged -= RecalculateCompleteness;
        _entityWorkflow.Deactivate();
      }

      _meta.Deactivate(context);

      base.Deactivate(context);
    }

    public override void OnChildActivated(IInternalField child, IFormUpdateContext context)
    {
      base.OnChildActivated(child, context);
      // These handlers are removed in OnChildDeactivated; without that, a deactivated child would
      // keep updating this section.
      child.InternalCompleteStatusChanged += RecalculateCompleteness;
      child.InternalValueChanged += FireValueChanged;
    }

    public override void OnChildDeactivated(IInternalField child, IFormUpdateContext context)
    {
      base.OnChildDeactivated(child, context);
      child.InternalCompleteStatusChanged -= RecalculateCompleteness;
      child.InternalValueChanged -= FireValueChanged;
    }


    public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary)
    {
    }

    public override bool ContainsText(string textFilter)
    {
      return ChildrenInternal.Any(child => child.ContainsText(textFilter));
    }

    protected override bool CalculateIsComplete()
    {
      // The section is complete only when the base check passes and the entity search is complete.
      // Having no workflow or no search counts as complete.
      return base.CalculateIsComplete()
             && (_entityWorkflow?.InternalEntitySearch?.IsComplete
                 ?? true);
    }


    /// <summary>
    /// Rich-text sections have no MasterIndexId, so this returns false for them.
    /// </summary>
    public override bool ContainsRmsEntity() => MasterIndexId != null;

    public override bool ContainsRmsEntity(string id) => MasterIndexId == id;

    protected override string? SetEntityData(
      IEntityData entity,
      NodeLoadOptions loadOptions,
      IFormUpdateContext context)
    {
      // The entity metadata is set first, then the entity's data is loaded through the master
      // binding. The section ID is returned.
      _standardMeta?.SetEntityData(entity, context);
      LoadValue(entity.Data, BindingType.Entity, loadOptions, context);
      return ID;
    }


    public IEntityMetadata? GetEntityMetadata() => _standardMeta?.GetEntityMetadata();
  }
}
