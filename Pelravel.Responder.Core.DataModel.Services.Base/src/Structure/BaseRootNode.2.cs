/*
 * Root of a form's field tree: it owns the top-level fields, wires itself as their parent and
 * root, and funnels every state change through Update. Update runs the work under the shared Lock
 * with a fresh FormUpdateContext and then runs that context's post-update actions. Activation
 * activates and subscribes to each child, recalculates completeness and starts the optional
 * validation and serial-number behaviours; deactivation reverses this. Populated, complete,
 * default, valid and blocked states are folded from the children.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public abstract class BaseRootNode<TChildInternal, TChildExternal> : BaseNode, IRootNode<TChildExternal>, ICompositeNode<TChildExternal>, IInternalRootNode
    where TChildInternal : class, TChildExternal, IInternalField
    where TChildExternal : INode
{
    public BaseRootNode(string name, IReadOnlyCollection<TChildInternal> children, ILogger<BaseNode> logger, IFormBehaviours? behaviours = null) : base(logger, name)
    {
        ChildrenInternal = children;
        _behaviours = behaviours;
        SerialNumberSource = _behaviours?.SerialNumberSource;

        // Children are wired before the root's own call, which gives the root a null parent and
        // itself as root.
        ChildrenInternal.ForEach(SetChildParentAndRoot);
        InitialiseParentAndRoot(null, this);
    }

    /// <summary>
    /// Exposed through Lock so code outside Update can hold the same monitor; ActivationReason also
    /// reads under it.
    /// </summary>
    private readonly object _lock = new();
    protected readonly ISerialNumberSource? SerialNumberSource;
    private readonly IFormBehaviours? _behaviours;

    private ActivationReason? _activationReason;
    public abstract FormCategory FormCategory { get; }

    public object Lock
    {
        get => _lock;
    }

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

    private void SetChildParentAndRoot(TChildInternal child)
    {
        child.InitialiseParentAndRoot(this, this);
    }

    public void LoadDefaultValue()
    {
        Update(LoadDefaultValue);
    }

    public override bool IsVisible => true;

    public override void LoadDefaultValue(IFormUpdateContext context)
    {
        ChildrenInternal.ForEach(child => child.LoadDefaultValue(context));
    }

    public override void ResetToDefaultValue(IFormUpdateContext context)
    {
        ChildrenInternal.ForEach(child => child.ResetToDefaultValue(context));
    }

    public void LoadValue(JToken root, BindingType bindingType)
    {
        Update(context =>
        {
            // Goes to BaseNode's three-argument overload, not to this class's four-argument
            // override.
            base.LoadValue(root, bindingType, context);
        });
    }

    public void LoadValue(JToken root, NodeLoadOptions nodeLoadOptions, BindingType bindingType)
    {
        Update(context =>
        {
            LoadValue(root, bindingType, nodeLoadOptions, context);
        });
    }

    public override void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context)
    {
        // Every child receives the same options object the root was given, unchanged.
        ChildrenInternal.ForEach(child => child.LoadValue(root, bindingType, nodeLoadOptions, context));
    }

    public override void SaveValue(JToken root, BindingType bindingType, NodeSaveOptions nodeSaveOptions)
    {
        ChildrenInternal.ForEach(child => child.SaveValue(root, bindingType, nodeSaveOptions));
    }

    public void Activate(ActivationReason reason)
    {
        Update(c =>
        {
            try
            {
                Activate(reason, c);
            }
            catch (Exception ex)
            {
                // Deactivate runs in the same context and lock hold as the failed activation; the
                // error is then rethrown wrapped, with the original as InnerException.
                Deactivate(c);
                throw new Exception($"Error encountered while activating form", ex);
            }
        });
    }

    protected void Activate(ActivationReason reason, IFormUpdateContext context)
    {
        // Stored first so anything reading ActivationReason during activation on this thread
        // already sees the new reason.
        _activationReason = reason;
        Activate(context);
    }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);

        ChildrenInternal.ForEach(x => ActivateChild(x, context));
        // Runs once after all children are active; the handlers added in ActivateChild only cover
        // later changes.
        RecalculateCompleteness(context);
        _behaviours?.ValidationBehaviour?.Activate(this, context);
        _behaviours?.SerialNumberSource?.Activate(this, context);
    }

    private void ActivateChild(TChildInternal child, IFormUpdateContext context)
    {
        child.Activate(context);
        // Subscribing after child.Activate means completeness events raised during that child's
        // own activation do not reach this handler; the recalculation in Activate covers them.
        child.InternalCompleteStatusChanged += OnChildCompleteStatusChange;
    }

    public void Deactivate()
    {
        Update(Deactivate);
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        _behaviours?.ValidationBehaviour?.Deactivate();
        // Behaviours stop before the children, the reverse of Activate, and the reason is cleared
        // last.
        _behaviours?.SerialNumberSource?.Deactivate();
        ChildrenInternal.ForEach(x => DeactivateChild(x, context));
        _activationReason = null;
    }

    private void DeactivateChild(TChildInternal child, IFormUpdateContext context)
    {
        child.Deactivate(context);
        child.InternalCompleteStatusChanged -= OnChildCompleteStatusChange;
    }

    private void OnChildCompleteStatusChange(IFormUpdateContext context)
    {
        RecalculateCompleteness(context);
    }

    protected IReadOnlyCollection<TChildInternal> ChildrenInternal { get; }

    public IReadOnlyCollection<TChildExternal> Children
    {
        get => ChildrenInternal;
    }

    public TChildExternal GetChildByName(string name)
    {
        // First throws InvalidOperationException when no child has the name; with duplicate names
        // the first in collection order wins.
        return Children.First(child => child.Name == name);
    }

    protected override bool CalculateIsPopulated()
    {
        // With no children this is false, while the All-based checks below return true.
        return ChildrenInternal.Any(field => field.IsPopulated);
    }

    protected override CompletenessStage CalculateBlockedFor()
    {
        var childrenStages = ChildrenInternal
            .Select(field => field.BlockedStages)
            .CombineCompletenessStages();

        var internalStages = InternalIssues.BlockedStages();

        // Bitwise OR unites the children's stages with those from the root's own internal issues.
        return childrenStages | internalStages;
    }

    protected override bool CalculateIsComplete()
    {
        return ChildrenInternal.All(field => field.IsComplete);
    }

    protected override bool CalculateIsDefault()
    {
        return ChildrenInternal.All(field => field.IsDefault);
    }

    protected override bool CalculateIsValid()
    {
        return ChildrenInternal.All(field => field.IsValid);
    }

    public void Edit(Action<IFormUpdateContext> update)
    {
        Update(context =>
        {
            update.Invoke(context);
            // OnEditChanged runs inside the lock and before the post-update actions, and only when
            // something in the update recorded a change.
            if (context.HasChanges)
            {
                OnEditChanged(context);
            }
        });
    }

    protected virtual void OnEditChanged(IFormUpdateContext context)
    { }

    protected T Update<T>(Func<IFormUpdateContext, T> update)
    {
        // Assigned by the lambda inside the locked update; if update throws, the exception
        // propagates and this default is never returned.
        T result = default!;

        Update(context =>
        {
            result = update(context);
        });

        return result;
    }

    public void Update(Action<IFormUpdateContext> update)
    {
        // A nested Update on the same thread re-enters the reentrant Monitor lock with its own
        // context, and its post-update actions run when it returns, still inside the outer lock.
        var context = new FormUpdateContext();
        lock (Lock)
        {
            // If update throws, the exception leaves here and RunPostUpdateActions below is not
            // reached.
            update(context);
        }

        // Note that we can do this outside of the lock, otherwise we have the risk
        // of these events triggering further updates, resulting in a deadlock
        context.RunPostUpdateActions();
    }

    protected T InspectWhileActivate<T>(Func<IFormUpdateContext, T> func)
    {
        return Update(context =>
        {
            // Checked under the lock, so the temporary InspectNode activation and the matching
            // Deactivate happen only for an inactive form; an active form keeps its activation and
            // reason.
            var isPreActive = IsActive;

            if (!isPreActive)
            {
                Activate(Services.Form.Node.ActivationReason.InspectNode, context);
            }

            var result = func(context);

            if (!isPreActive)
            {
                Deactivate(context);
            }

            return result;
        });
    }

    public virtual void OnEntityCopied(IEntityData entity, IFormUpdateContext context)
    {
    }

    public virtual void OnVictimReceiptIssued(IEntityData entity, IVictimReceiptData victimReceiptData, IFormUpdateContext context)
    {
    }

    public FieldMode EffectiveMode { get; protected set; }

    protected override void VisitChildren(NodeVisitor visitor)
    {
        // Only direct children get the visitor here; deeper levels depend on each child's Accept.
        ChildrenInternal.ForEach(x => x.Accept(visitor));
    }
}
