/*
 * Base class for the nodes of a form tree. Subclasses supply the Calculate methods, and this class
 * caches their results as completeness flags that are read under the root's lock.
 * RecalculateCompleteness refreshes those flags and raises change events through an update
 * context. Workflow-bound fields are recorded on each node and passed up the parent chain, so
 * every ancestor holds its descendants' bindings. InitialiseParentAndRoot has to run before Edit
 * is called and before registrations can reach a parent.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure
{
    public abstract class BaseNode : IInternalNode
    {
        /// <summary>
        /// Created in the constructor with this node as its owner, and exposed through both the
        /// public and the internal issues interfaces.
        /// </summary>
        private readonly IInternalNodeIssues _internalIssues;
        
        /// <summary>
        /// Both fields are volatile, so reads made outside any lock see the latest assignment from
        /// InitialiseParentAndRoot.
        /// </summary>
        private volatile IInternalNode? _parentNode;
        private volatile IInternalRootNode? _rootNode;
        
        /// <summary>
        /// Cached flag values. RecalculateCompletenessFlags keeps all of them except _isActive,
        /// which only Activate and Deactivate change.
        /// </summary>
        private bool _isActive;
        private bool _isPopulated;
        private bool _isComplete;
        private bool _isDefault;
        private bool _isValid;
        /// <summary>
        /// A value of NA means no stage is blocked.
        /// </summary>
        private CompletenessStage _blockedStages;
        public abstract bool IsVisible { get; }
        protected abstract bool CalculateIsPopulated();
        protected abstract CompletenessStage CalculateBlockedFor();
        protected abstract bool CalculateIsComplete();
        protected abstract bool CalculateIsDefault();
        protected abstract bool CalculateIsValid();
        public abstract void SaveValue(JToken? root, BindingType bindingType, NodeSaveOptions nodeSaveOptions);
        public abstract void LoadDefaultValue(IFormUpdateContext context);
        public abstract void ResetToDefaultValue(IFormUpdateContext context);
        public abstract void LoadValue(JToken? root, BindingType bindingType, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context);
        public event InternalUpdateEvent<IFormUpdateContext>? InternalCompleteStatusChanged;
        public event EventHandler? CompleteStatusChanged;
        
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

        /// <summary>
        /// True when at least one stage is blocked, that is, whenever _blockedStages is anything
        /// other than NA.
        /// </summary>
        public bool IsBlocked
        {
            get
            {
                lock (RootLock)
                {
                    return _blockedStages != CompletenessStage.NA;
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
        /// Maps each workflow binding to the primitive fields in this node's subtree that carry it,
        /// including fields registered on descendants.
        /// </summary>
        protected readonly IDictionary<WorkflowBindingItem, List<IInternalPrimitiveField>> WorkflowFields = new Dictionary<WorkflowBindingItem, List<IInternalPrimitiveField>>();

        protected BaseNode(ILogger<BaseNode> logger, string name)
        {
            Name = name;
            _internalIssues = new NodeIssues(logger, this);
        }

        public string Name { get; }
        public INode? ParentNode => _parentNode;
        public IRootNode? RootNode => _rootNode;
        public IInternalRootNode? RootNodeInternal => _rootNode;
        public INodeIssues Issues => _internalIssues;
        public IInternalNodeIssues InternalIssues => _internalIssues;

        /// <summary>
        /// Uses the shared root lock once a root is set, so the whole tree reads its flags under
        /// one monitor. Before that, the node locks on itself.
        /// </summary>
        protected object RootLock => (RootNodeInternal != null ? RootNodeInternal.Lock : this);

        /// <summary>
        /// Adds the field under its binding, creating the list on first use. It then repeats the
        /// registration on the parent, so the field appears at every level up to the root.
        /// Registering the same field twice leaves two entries.
        /// </summary>
        public void RegisterWorkflowBinding(WorkflowBindingItem workflowBindingItem, IInternalPrimitiveField field)
        {
            if (WorkflowFields.TryGetValue(workflowBindingItem, out List<IInternalPrimitiveField>? workflowFields))
            {
                workflowFields.Add(field);
            }
            else
            {
                WorkflowFields.Add(workflowBindingItem, new List<IInternalPrimitiveField> { field });
            }

            _parentNode?.RegisterWorkflowBinding(workflowBindingItem, field);
        }

        /// <summary>
        /// Removes this node's whole set of bindings from its ancestors. This node's own dictionary
        /// is left unchanged.
        /// </summary>
        protected void UnRegisterWorkflowBindingsWithParent()
        {
            _parentNode?.UnRegisterWorkflowBindings(WorkflowFields);
        }

        /// <summary>
        /// For each key that is present on both sides, removes the given fields from this node's
        /// list. List.Remove drops only the first matching entry, and lists that become empty stay
        /// in the dictionary. The same bindings are then removed from the parent, and so on up the
        /// chain.
        /// </summary>
        public void UnRegisterWorkflowBindings(IDictionary<WorkflowBindingItem, List<IInternalPrimitiveField>> bindings)
        {
            foreach (WorkflowBindingItem key in bindings.Keys)
            {
                if (WorkflowFields.TryGetValue(key, out List<IInternalPrimitiveField>? fieldsToUnregister) && bindings.TryGetValue(key, out List<IInternalPrimitiveField>? fieldsToUnregister2))
                {
                    foreach (IInternalPrimitiveField toUnregister in fieldsToUnregister2)
                    {
                        fieldsToUnregister.Remove(toUnregister);
                    }
                }
            }

            _parentNode?.UnRegisterWorkflowBindings(bindings);
        }
        
        /// <summary>
        /// Until this runs, RootLock falls back to the node itself and Edit fails on the null root.
        /// </summary>
        public virtual void InitialiseParentAndRoot(IInternalNode parent, IInternalRootNode root)
        {
            _parentNode = parent;
            _rootNode = root;
        }

        /// <summary>
        /// Events are raised only when at least one cached flag actually changed value.
        /// </summary>
        protected void RecalculateCompleteness(IFormUpdateContext context)
        {
            if (RecalculateCompletenessFlags())
            {
                RaiseCompletenessChanges(context);
            }
        }

        /// <summary>
        /// The non-short-circuit | makes every SetFlag run, so all five flags are refreshed even
        /// after the first one reports a change. Each Calculate call runs after the fields before
        /// it in this sequence have been updated.
        /// </summary>
        protected virtual bool RecalculateCompletenessFlags()
        {
            return SetFlag(ref _isPopulated, CalculateIsPopulated())
                   | SetFlag(ref _isValid, CalculateIsValid())
                   | SetFlag(ref _blockedStages, CalculateBlockedFor())
                   | SetFlag(ref _isComplete, CalculateIsComplete())
                   | SetFlag(ref _isDefault, CalculateIsDefault());
        }

        /// <summary>
        /// Returns true only when the stored value differs. For example, with flag false and value
        /// true, the flag becomes true and the method returns true; with value false it returns
        /// false and nothing changes.
        /// </summary>
        protected bool SetFlag<T>(ref T flag, T value)
        {
            if (flag.Equals(value)) return false;
            
            flag = value;
            return true;
        }

        /// <summary>
        /// The internal event goes straight to the context's FireEvent. The public event is queued
        /// to run after the update, using the subscriber list as it is at this moment.
        /// </summary>
        private void RaiseCompletenessChanges(IFormUpdateContext context)
        {
            context.FireEvent(InternalCompleteStatusChanged);
            context.FireEventPostUpdate(CompleteStatusChanged, this);
        }

        /// <summary>
        /// Maps the two-argument overloads onto load options: a plain load uses
        /// LoadDataWithoutDefault, and LoadValueWithDefaultFallback uses ReplaceData.
        /// </summary>
        public void LoadValue(JToken? root, BindingType bindingType, IFormUpdateContext context)
        {
            LoadValue(root, bindingType, NodeLoadOptions.LoadDataWithoutDefault, context);
        }
        
        /// <summary>
        /// A plain save always writes NodeSaveOptions.AllData.
        /// </summary>
        public void SaveValue(JToken? root, BindingType bindingType)
        {
            SaveValue(root, bindingType, NodeSaveOptions.AllData);
        }
        
        public void LoadValueWithDefaultFallback(JToken? root, BindingType bindingType, IFormUpdateContext context)
        {
            LoadValue(root, bindingType, NodeLoadOptions.ReplaceData, context);
        }

        /// <summary>
        /// Only toggles the flag here; subclasses can override this to do more.
        /// </summary>
        public virtual void Activate(IFormUpdateContext context)
        {
            _isActive = true;
        }

        public virtual void Deactivate(IFormUpdateContext context)
        {
            _isActive = false;
        }

        /// <summary>
        /// Captures the callback's return value in a closure around the action overload. If the
        /// root never invokes the callback, the method returns default(T).
        /// </summary>
        protected T Edit<T>(Func<IFormUpdateContext, T> update)
        {
            T? result = default;
            Edit(context =>
            {
                result = update(context);
            });
            
            return result!;
        }

        /// <summary>
        /// Every edit is delegated to the root node, which supplies the update context.
        /// </summary>
        protected void Edit(Action<IFormUpdateContext> update)
        {
            _rootNode!.Edit(update);
        }
        
        protected void FireCompleteStatusChanged(IFormUpdateContext context)
        {
            context.FireEventPostUpdate(CompleteStatusChanged, this);
        }

        /// <summary>
        /// Pre-order traversal: the visitor sees this node before its children. The base
        /// VisitChildren does nothing, so a leaf node visits only itself.
        /// </summary>
        public virtual void Accept(NodeVisitor visitor)
        {
            visitor(this);
            VisitChildren(visitor);
        }

        protected virtual void VisitChildren(NodeVisitor visitor)
        {
        }
        
        public virtual void Dispose()
        {
        }
    }
}
