/*
 * Base for nodes in the form tree. It holds links to the parent and root, cached completeness
 * flags that derived types compute, and the workflow bindings registered by fields below it. Flag
 * reads lock the root's lock, or the node itself before a root is set. Edits are routed through
 * the root, so internal events fire at once and public events wait until the edit ends. Workflow
 * binding registration and removal repeat at every ancestor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure;

public abstract class BaseNode : IInternalNode
{
    /// <summary>
    /// Built in the constructor around this node; its effective-issues event drives completeness
    /// recalculation while the node is active.
    /// </summary>
    private readonly IInternalNodeIssues _internalIssues;

    /// <summary>
    /// Volatile so that a thread reading the links sees the values last written by
    /// InitialiseParentAndRoot.
    /// </summary>
    private volatile IInternalNode? _parentNode;
    private volatile IInternalRootNode? _rootNode;
    private bool _isActive;
    private bool _isPopulated;
    private bool _isComplete;
    private bool _hasInformation;
    private bool _isDefault;
    private bool _isValid;
    /// <summary>
    /// CompletenessStage.None means no stage is blocked; any other value makes IsBlocked true.
    /// </summary>
    private CompletenessStage _blockedStages;
    
    /// <summary>
    /// Maps each workflow binding to the fields under this node that use it. Registration repeats
    /// at every level up, so each ancestor holds its own lists of the same fields.
    /// </summary>
    protected readonly IDictionary<WorkflowBindingItem, List<IInternalPrimitiveField>> WorkflowFields = new Dictionary<WorkflowBindingItem, List<IInternalPrimitiveField>>();

    protected BaseNode(ILogger<BaseNode> logger, string name)
    {
        Name = name;
        _internalIssues = new NodeIssues(logger, this);
    }

    public event InternalUpdateEvent<IFormUpdateContext>? InternalCompleteStatusChanged;
    
    public event InternalUpdateEvent<IFormUpdateContext>? InternalVisibilityChanged;

    public event EventHandler? CompleteStatusChanged;
    
    public event EventHandler? VisibilityChanged;

    public string Name { get; }

    public INode? ParentNode => _parentNode;

    public IRootNode? RootNode => _rootNode;
    
    public IInternalRootNode? RootNodeInternal => _rootNode;

    public INodeIssues Issues => _internalIssues;
    
    public IInternalNodeIssues InternalIssues => _internalIssues;

    public bool IsActive
    {
        get
        {
            lock (RootLock)
            {
                return _isActive;
            }
        }
    }

    public bool IsPopulated
    {
        get
        {
            lock (RootLock)
            {
                return _isPopulated;
            }
        }
    }

    public bool IsBlocked
    {
        get
        {
            lock (RootLock)
            {
                return _blockedStages != CompletenessStage.None;
            }
        }
    }
    
    public bool IsComplete
    {
        get
        {
            lock (RootLock)
            {
                return _isComplete;
            }
        }
    }

    public bool HasInformation
    {
        get
        {
            lock (RootLock)
            {
                return _hasInformation;
            }
        }
    }

    public virtual bool IsDefault
    {
        get
        {
            lock (RootLock)
            {
                return _isDefault;
            }
        }
    }

    public bool IsValid
    {
        get
        {
            lock (RootLock)
            {
                return _isValid;
            }
        }
    }
    
    public CompletenessStage BlockedStages
    {
        get
        {
            lock (RootLock)
            {
                return _blockedStages;
            }
        }
    }
    
    /// <summary>
    /// Before a root is set, the node locks itself; afterwards every node in the tree shares the
    /// root's lock, so flag reads across the tree see one consistent state.
    /// </summary>
    protected object RootLock => RootNodeInternal == null ? this : RootNodeInternal.Lock;
    
    /// <summary>
    /// List.Add does not remove duplicates, so registering the same field twice lists it twice here
    /// and at every ancestor.
    /// </summary>
    public void RegisterWorkflowBinding(WorkflowBindingItem workflowBindingItem, IInternalPrimitiveField field)
    {
        if (WorkflowFields.TryGetValue(workflowBindingItem, out var fields))
        {
            fields.Add(field);
        }
        else
        {
            WorkflowFields.Add(workflowBindingItem, [field]);
        }
        _parentNode?.RegisterWorkflowBinding(workflowBindingItem, field);
    }

    protected void UnRegisterWorkflowBindingsWithParent()
    {
        // Only the ancestors' lists are trimmed; this node's own map keeps its entries.
        _parentNode?.UnRegisterWorkflowBindings(WorkflowFields);
    }
    
    public void UnRegisterWorkflowBindings(IDictionary<WorkflowBindingItem, List<IInternalPrimitiveField>> bindings)
    {
        foreach (var bindingItem in bindings.Keys)
        {
            // Only keys present in both maps are touched. List.Remove drops just the first
            // occurrence of a field and ignores fields that are absent. Keys stay in the map even
            // when their list becomes empty.
            if (WorkflowFields.TryGetValue(bindingItem, out var fields) &&
                bindings.TryGetValue(bindingItem, out var parentFields))
            {
                foreach (var field in parentFields)
                {
                    fields.Remove(field);
                }
            }
        }
        
        // The same bindings map travels up, so each ancestor removes the same fields.
        _parentNode?.UnRegisterWorkflowBindings(bindings);
    }

    /// <summary>
    /// Only stores the links and fires no events; Edit needs a root, so a root must be supplied
    /// before any edit.
    /// </summary>
    public virtual void InitialiseParentAndRoot(IInternalNode? parent, IInternalRootNode? root)
    {
        _parentNode = parent;
        _rootNode = root;
    }

    /// <summary>
    /// Internal handlers run at once inside the edit, while the public VisibilityChanged waits
    /// until the edit completes.
    /// </summary>
    protected void OnVisibilityChanged(IFormUpdateContext context)
    {
        context.FireEvent(InternalVisibilityChanged);
        context.FireEventPostUpdate(VisibilityChanged, this);
    }

    /// <summary>
    /// Events are raised only when at least one flag actually changed.
    /// </summary>
    protected void RecalculateCompleteness(IFormUpdateContext context)
    {
        if (RecalculateCompletenessFlags())
        {
            RaiseCompletenessChanges(context);
        }
    }

    /// <summary>
    /// Will recalculate all the completeness flags, returning true if any of them have changed
    /// </summary>
    protected virtual bool RecalculateCompletenessFlags()
    {
        // The non-short-circuit | makes every SetFlag run, so all flags are refreshed even after
        // one reports a change; with || the later flags would stay stale. Populated, valid and
        // blocked are stored before completeness is calculated, so a CalculateIsComplete that
        // reads those fields sees the new values.
        return SetFlag(ref _isPopulated, CalculateIsPopulated())
               | SetFlag(ref _isValid, CalculateIsValid())
               | SetFlag(ref _blockedStages, CalculateBlockedFor()) 
               | SetFlag(ref _isComplete, CalculateIsComplete())
               | SetFlag(ref _hasInformation, CalculateHasInformation())
               | SetFlag(ref _isDefault, CalculateIsDefault());
    }

    protected abstract bool CalculateIsPopulated();
    
    protected abstract CompletenessStage CalculateBlockedFor();

    protected abstract bool CalculateIsComplete();
    
    protected abstract bool CalculateHasInformation();

    protected abstract bool CalculateIsDefault();

    protected abstract bool CalculateIsValid();
    
    public abstract bool IsVisible { get; }

    /// <summary>
    /// Example: a flag of false with a value of true is written and returns true; an equal value
    /// returns false and writes nothing. Equals works for bools and enums alike.
    /// </summary>
    protected bool SetFlag<T>(ref T flag, T value)
    {
        if (flag!.Equals(value))
        {
            return false;
        }

        flag = value;
        return true;
    }
    
    private void RaiseCompletenessChanges(IFormUpdateContext context)
    {
        context.FireEvent(InternalCompleteStatusChanged);
        context.FireEventPostUpdate(CompleteStatusChanged, this);
    }
    
    public void LoadValue(JToken root, BindingType bindingType, IFormUpdateContext context)
    {
        // Entity bindings load with the standard overwrite option, and every other binding type
        // loads as data.
        var nodeLoadOptions = bindingType == BindingType.Entity
            ? NodeLoadOptions.EntityLoadStandardOverwrite
            : NodeLoadOptions.DataLoad;
        
        LoadValue(root, bindingType, nodeLoadOptions, context);
    }

    public abstract void LoadValue(JToken root, BindingType bindingType, NodeLoadOptions nodeLoadOptions,
        IFormUpdateContext context);

    public abstract void LoadDefaultValue(IFormUpdateContext context);

    public abstract void ResetToDefaultValue(IFormUpdateContext context);

    public virtual void PrepareSaveValue(IFormUpdateContext context) { }
    
    public void SaveValue(JToken root, BindingType bindingType)
    {
        // The same split as loading: entity bindings save as entity, and all others save as data.
        var nodeSaveOptions = bindingType == BindingType.Entity ? NodeSaveOptions.EntitySave : NodeSaveOptions.DataSave;
        SaveValue(root, bindingType, nodeSaveOptions);
    }

    public abstract void SaveValue(JToken root, BindingType bindingType, NodeSaveOptions nodeSaveOptions);

    public abstract void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary);

    /// <summary>
    /// The path is passed by ref. A path the caller already set is kept; otherwise the one derived
    /// from dataBinding is written back to the caller's variable.
    /// </summary>
    protected virtual void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary, ref string? path,
        string? dataBinding)
    {
        var listPath = GetListPath();
        // If we're not in a list, add ourselves with the full binding
        if (listPath == null)
        {
            // Outside a list, the key is the full binding with its seven-character prefix cut.
            path ??= dataBinding?.ToOnlineValidationPath();
            dictionary.AddIfNonNull(path, this);
        }
        // If we are in a list, add ourselves combined with the list path
        else
        {
            path ??= dataBinding?.ToOnlineValidationListChildPath();
            // Inside a list, the binding loses its first two characters and is prefixed with the
            // list path and a dot; a null path stays null.
            dictionary.AddIfNonNull(listPath.CombineListPath(path), this);
        }
    }
    
    /// <summary>
    /// Each call adds another subscription, so Activate and Deactivate must be paired or
    /// completeness is recalculated once per extra subscription.
    /// </summary>
    public virtual void Activate(IFormUpdateContext context)
    {
        _isActive = true;
        
        InternalIssues.InternalEffectiveIssuesChanged += RecalculateCompleteness;
    }

    public virtual void Deactivate(IFormUpdateContext context)
    {
        _isActive = false;
        
        InternalIssues.InternalEffectiveIssuesChanged -= RecalculateCompleteness;
    }

    /// <summary>
    /// OnEdited runs after the update, in the same context, so nested edits made by the update are
    /// finished first. The result is taken from the closure once the root's Edit returns.
    /// </summary>
    protected T? Edit<T>(Func<IFormUpdateContext, T?> update)
    {
        T? result = default;
        Edit(context =>
        {
            result = update(context);
            OnEdited(context);
        });
        return result;
    }
    
    protected void Edit(Action<IFormUpdateContext> update)
    {
        // _rootNode is assumed non-null; editing before a root is set throws
        // NullReferenceException.
        _rootNode!.Edit(update);
    }

    /// <summary>
    /// This called within an edit (update) once it has been done (so nested edits from within
    /// update have been done), this allows consumers to react to the new state as per the events
    /// but having access to lock implementation meaning atomic reads.
    /// </summary>
    protected virtual void OnEdited(IFormUpdateContext context) { }

    /// <summary>
    /// Pre-order: the visitor sees this node before any child, and derived types supply the
    /// children through VisitChildren.
    /// </summary>
    public virtual void Accept(NodeVisitor visitor)
    {
        visitor(this);
        VisitChildren(visitor);
    }

    protected virtual void VisitChildren(NodeVisitor visitor) { }

    /// <summary>
    /// Asks each ancestor in turn until one answers; a chain with no answer returns null, which
    /// AddSelfToPathDictionary treats as not being inside a list.
    /// </summary>
    public virtual string? GetListPath()
    {
        return _parentNode?.GetListPath();
    }

    /// <summary>
    /// Only the issues are disposed; parent and root links and workflow maps are left as they are.
    /// </summary>
    public virtual void Dispose()
    {
        InternalIssues.Dispose();
    }
}
