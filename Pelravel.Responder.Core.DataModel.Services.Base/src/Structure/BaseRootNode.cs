/*
 * Holds a form's top-level fields and runs every state change through Update, which takes the
 * shared Lock, hands a fresh FormUpdateContext to the work, and then runs that context's
 * post-update actions. Activation sets parent links on nothing new; it activates each child,
 * subscribes to the child's completeness events, recalculates completeness, and then starts the
 * optional validation and serial-number behaviours. Deactivation undoes these steps and clears the
 * activation reason. Loading and saving pass the options' ChildOptions down to every child. The
 * root's populated, complete, default and valid states are folded from its children.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public abstract class BaseRootNode<TChildInternal, TChildExternal>
  : BaseNode,
    IRootNode<TChildExternal>,
    IInternalRootNode
  where TChildInternal : class, TChildExternal, IInternalField
  where TChildExternal : INode
{
  /// <summary>
  /// Monitor object exposed as Lock. Update, ActivationReason and derived forms all synchronise on
  /// it.
  /// </summary>
  private readonly object _lock = new();
  protected readonly ISerialNumberSource? SerialNumberSource;
  protected readonly IValidationAttachable? _validationAttachable;
  private readonly IFormBehaviours? _behaviours;
  /// <summary>
  /// Written only inside Update's lock, by Activate and Deactivate, and read under the same lock.
  /// </summary>
  private ActivationReason? _activationReason;

  protected BaseRootNode(
    string name,
    IReadOnlyCollection<TChildInternal> children,
    ILogger<BaseNode> logger,
    IFormBehaviours? behaviours = null
  ) : base(logger, name)
  {
    ChildrenInternal = children;
    _behaviours = behaviours;
    SerialNumberSource = _behaviours?.SerialNumberSource;
    _validationAttachable = _behaviours?.ValidationBehaviour?.ValidationAttachable;
    // Each child gets this node as both parent and root. The root itself then gets a null parent
    // and itself as root.
    ChildrenInternal.ForEach(SetChildParentAndRoot);
    InitialiseParentAndRoot(null, this);
  }

  public object Lock => _lock;

  public virtual IFormInfo FormInfo => NonRecordsFormInfo.Instance;

  public IValidationAttachable? ValidationAttachable => _validationAttachable;

  public ActivationReason? ActivationReason
  {
    get
    {
      lock (Lock)
      {
        return _activationReason;
      }
    }
  }

  private void SetChildParentAndRoot(TChildInternal child) =>
    child.InitialiseParentAndRoot(this, this);

  public void LoadDefaultValue() => Update(LoadDefaultValue);

  public override bool IsVisible => true;

  public override void LoadDefaultValue(IFormUpdateContext context) =>
    ChildrenInternal.ForEach(child => child.LoadDefaultValue(context));

  public override void ResetToDefaultValue(IFormUpdateContext context) =>
    ChildrenInternal.ForEach(child => child.ResetToDefaultValue(context));

  /// <summary>
  /// Goes through BaseNode's overload inside Update, so the whole load runs under Lock.
  /// </summary>
  public void LoadValue(JToken root, BindingType bindingType) =>
    Update(context => base.LoadValue(root, bindingType, context));

  public void LoadValue(JToken root, NodeLoadOptions nodeLoadOptions, BindingType bindingType) =>
    Update(context => LoadValue(root, bindingType, nodeLoadOptions, context));

  /// <summary>
  /// The root uses the given options itself and hands ChildOptions to the children. For example,
  /// EntityLoadAlwaysOverwrite gives the children options with LoadMeta set.
  /// </summary>
  public override void LoadValue(
    JToken root,
    BindingType bindingType,
    NodeLoadOptions nodeLoadOptions,
    IFormUpdateContext context
  ) =>
    ChildrenInternal.ForEach(
      child => child.LoadValue(root, bindingType, nodeLoadOptions.ChildOptions, context)
    );

  public override void PrepareSaveValue(IFormUpdateContext context)
  {
    ChildrenInternal.ForEach(x => x.PrepareSaveValue(context));
  }

  public override void SaveValue(
    JToken root,
    BindingType bindingType,
    NodeSaveOptions nodeSaveOptions
  ) =>
    ChildrenInternal.ForEach(child =>
      child.SaveValue(root, bindingType, nodeSaveOptions.ChildOptions)
    );

  /// <summary>
  /// Left empty, so the root adds no entry for itself; only its descendants can be found by path.
  /// </summary>
  public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary) { }

  #region Activation

  public void Activate(ActivationReason reason)
  {
    // Edit activation goes through Edit, so OnEditChanged runs if activating changed anything.
    // Every other reason uses a plain Update.
    if (reason == Services.Form.Node.ActivationReason.Edit)
    {
      Edit(c =>
      {
        try
        {
          Activate(reason, c);
        }
        catch (Exception ex)
        {
          // A partial activation is rolled back before the error is rethrown with the cause
          // attached, so children are not left subscribed or active.
          Deactivate(c);
          throw new Exception("Error encountered while activating form", ex);
        }
      });
    }
    else
    {
      Update(c =>
      {
        try
        {
          Activate(reason, c);
        }
        catch (Exception ex)
        {
          Deactivate(c);
          throw new Exception("Error encountered while activating form", ex);
        }
      });
    }
  }

  protected void Activate(ActivationReason reason, IFormUpdateContext context)
  {
    _activationReason = reason;
    Activate(context);
  }

  public override void Activate(IFormUpdateContext context)
  {
    base.Activate(context);
    ChildrenInternal.ForEach(x => ActivateChild(x, context));
    // Runs after every child is active, so the folded states read activated children.
    RecalculateCompleteness(context);
    _behaviours?.ValidationBehaviour?.Activate(this, context);
    _behaviours?.SerialNumberSource?.Activate(this, context);
  }

  private void ActivateChild(TChildInternal child, IFormUpdateContext context)
  {
    child.Activate(context);
    // Subscribed on every activation. DeactivateChild removes the handler, which keeps repeated
    // activate and deactivate cycles from stacking duplicate handlers.
    child.InternalCompleteStatusChanged += OnChildCompleteStatusChange;
  }

  public void Deactivate() => Update(Deactivate);

  public override void Deactivate(IFormUpdateContext context)
  {
    base.Deactivate(context);
    // Behaviours stop in the reverse order to Activate: they go before the children they observe.
    _behaviours?.ValidationBehaviour?.Deactivate();
    _behaviours?.SerialNumberSource?.Deactivate();
    ChildrenInternal.ForEach(x => DeactivateChild(x, context));
    _activationReason = null;
  }

  private void DeactivateChild(TChildInternal child, IFormUpdateContext context)
  {
    child.Deactivate(context);
    child.InternalCompleteStatusChanged -= OnChildCompleteStatusChange;
  }

  #endregion

  private void OnChildCompleteStatusChange(IFormUpdateContext context) =>
    RecalculateCompleteness(context);

  protected IReadOnlyCollection<TChildInternal> ChildrenInternal { get; }

  public IReadOnlyCollection<TChildExternal> Children => ChildrenInternal;

  public TChildExternal GetChildByName(string name) =>
    Children.First(child => child.Name == name)!;

  protected override bool CalculateIsPopulated() =>
    ChildrenInternal.Any(field => field.IsPopulated);

  protected override CompletenessStage CalculateBlockedFor() =>
    ChildrenInternal.Select(field => field.BlockedStages).CombineCompletenessStages()
    | InternalIssues.BlockedStages();

  protected override bool CalculateIsComplete() =>
    ChildrenInternal.All(field => field.IsComplete);

  protected override bool CalculateHasInformation() =>
    ChildrenInternal.Any(field => field.HasInformation);

  protected override bool CalculateIsDefault() => ChildrenInternal.All(field => field.IsDefault);

  protected override bool CalculateIsValid() => ChildrenInternal.All(field => field.IsValid);

  #region Edit and persist

  public void Edit(Action<IFormUpdateContext> update) =>
    Update(context =>
    {
      update(context);
      // OnEditChanged fires only when something in this update recorded a change.
      if (context.HasChanges)
        OnEditChanged(context);
    });

  protected virtual void OnEditChanged(IFormUpdateContext context) { }

  #endregion

  #region Update

  protected T? Update<T>(Func<IFormUpdateContext, T> update)
  {
    var result = default(T);
    // The result is captured through the closure. The block body makes the lambda an action, so
    // this calls the Update below rather than itself.
    Update(context => { result = update(context); });
    return result;
  }

  public void Update(Action<IFormUpdateContext> update)
  {
    // Each call gets its own context. A nested Update on the same thread re-enters the lock,
    // because Monitor locks are reentrant, and runs its post-update actions before the outer call
    // returns.
    var context = new FormUpdateContext();
    try
    {
      lock (Lock)
      {
        update(context);
      }
    }
    finally
    {
      // Post-update actions run outside the lock and run even when the update throws.
      context.RunPostUpdateActions();
    }
  }

  protected T InspectWhileActivate<T>(Func<IFormUpdateContext, T> func) =>
    Update(context =>
    {
      // The IsActive check, the temporary Inspect activation and the deactivation all happen
      // under one lock hold, so no other Update can interleave. An already-active form keeps its
      // current activation.
      var activated = IsActive;
      if (!activated)
        Activate(Services.Form.Node.ActivationReason.Inspect, context);
      var result = func(context);
      if (!activated)
        Deactivate(context);
      return result;
    });

  public virtual void OnEntityCopied(IEntityData entity, IFormUpdateContext context) { }

  public virtual void OnVictimReceiptIssued(
    IEntityData entity,
    IVictimReceiptData victimReceiptData,
    IFormUpdateContext context
  ) { }

  #endregion

  public FieldMode EffectiveMode { get; protected set; }

  protected override void VisitChildren(NodeVisitor visitor) =>
    ChildrenInternal.ForEach(x => x.Accept(visitor));
}
