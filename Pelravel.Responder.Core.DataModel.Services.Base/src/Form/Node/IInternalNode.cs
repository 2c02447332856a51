using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node
{
    // -- Node, Child of Composite, Root of section

    /// <summary>
    /// A component that represents a leaf or as a container of further nodes of the heterogenous tree, aligned with
    /// the state management framework.
    /// </summary>
    public interface IInternalNode : Pelravel.Responder.Core.DataModel.Services.Form.Node.INode, Pelravel.Responder.Core.DataModel.Services.Form.INodeCompleteStatus, IInternalNodeCompleteStatus, IVisitable
    {
        /// <summary>
        /// Event based on the internal state of the node that is raised at an appropriate time (once) after the visibility
        /// of the node has changed.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> InternalVisibilityChanged;

        /// <summary>
        /// Indicate whether the node is active.
        /// </summary>
        public bool IsActive { get; }
        
        /// <summary>
        /// Get the internal <see cref="IInternalRootNode"/> of this node. If this node <see cref="IInternalNode"/> is
        /// <see cref="IInternalRootNode"/>, it returns that.
        /// </summary>
        /// <returns>The internal form instance.</returns>
        IInternalRootNode RootNodeInternal { get; }

        /// <summary>
        /// Get the internal issues object.
        /// </summary>
        IInternalNodeIssues InternalIssues { get; }

        /// <summary>
        /// Register the workflow binding to node.
        /// </summary>
        /// <param name="workflowBindingItem">Workflow binding item object.</param>
        /// <param name="field">Field to register.</param>
        void RegisterWorkflowBinding(WorkflowBindingItem workflowBindingItem, IInternalPrimitiveField field);

        /// <summary>
        /// Un-register workflow bindings from node.
        /// </summary>
        /// <param name="bindings">Dictionary of workflow bindings with a list of linked fields.</param>
        void UnRegisterWorkflowBindings(IDictionary<WorkflowBindingItem, List<IInternalPrimitiveField>> bindings);

        /// <summary>
        /// Initiates node and all children with parent and root before any update occurs.
        /// </summary>
        /// <param name="parent">Direct parent node, null if this node is root node.</param>
        /// <param name="root">Root node.</param>
        void InitialiseParentAndRoot(IInternalNode? parent, IInternalRootNode root);

        /// <summary>
        /// Prepare the node for populating the field with it's default value.
        /// </summary>
        /// <param name="context">Context object to collect changes in bulk.</param>
        void LoadDefaultValue(IFormUpdateContext context);
        /// <summary>
        /// Populate the node with its default value.
        /// </summary>
        /// <param name="context">Context object to collect changes in bulk.</param>
        void ResetToDefaultValue(IFormUpdateContext context);

        /// <summary>
        /// Load the value of the field from a JSON object (and child fields, if composite).
        /// </summary>
        /// <param name="root">The node in the object graph to which root the internal field binding path will be applied.</param>
        /// <param name="type">The type of the object being loaded.</param>
        /// <param name="context">Context object to collect changes in bulk.</param>
        void LoadValue(JToken root, BindingType type, IFormUpdateContext context);
        /// <summary>
        /// Load the value of the field from a JSON object (and child fields, if composite).
        /// </summary>
        /// <param name="root">The node in the object graph to which root the internal field binding path will be applied.</param>
        /// <param name="type">The type of the object being loaded.</param>
        /// <param name="nodeLoadOptions">Options when loading nodes.</param>
        /// <param name="context">Context object to collect changes in bulk.</param>
        void LoadValue(JToken root, BindingType type, NodeLoadOptions nodeLoadOptions, IFormUpdateContext context);

        /// <summary>
        /// Prepare the node for save (and child nodes if a composite).
        /// </summary>
        /// <remarks>
        /// Currently applies to structured list items only.
        /// </remarks> 
        /// <param name="context">Context</param>
        void PrepareSaveValue(IFormUpdateContext context);

        /// <summary>
        /// Save the value of the field to of a JSON object with the specified node type (and child field, if composite).
        /// </summary>
        /// <param name="root">The node in the object graph to which root the internal field binding path will be applied.</param>
        /// <param name="type">The type of the object being saved.</param>
        void SaveValue(JToken root, BindingType type);

        /// <summary>
        /// Save the value of the field to of a JSON object with the specified node type (and child field, if composite).
        /// </summary>
        /// <param name="root">The node in the object graph to which root the internal field binding path will be applied.</param>
        /// <param name="type">The type of the object being saved.</param>
        /// <param name="nodeSaveOptions">Options when saving nodes.</param>
        void SaveValue(JToken root, BindingType type, NodeSaveOptions nodeSaveOptions);

        /// <summary>
        /// Add this node to the path dictionary.
        /// </summary>
        /// <param name="dictionary">Node path dictionary to add itself to.</param>
        void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary);

        /// <summary>
        /// Get list path.
        /// </summary>
        /// <returns>The list path of the node.</returns>
        string GetListPath();

        // -- Activation

        public void Activate(IFormUpdateContext context);


        // -- Deactivation

        public void Deactivate(IFormUpdateContext context);
    }

    /// <summary>
    /// Represents an Node App internal node with a <see cref="CompleteStatus"/>.
    /// </summary>
    public interface IInternalNodeCompleteStatus
    {
        /// <summary>
        /// Event based on the internal state of the node that is raised at an appropriate time (once) after the completeness
        /// status has changed.
        /// as a complete node or not.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> InternalCompleteStatusChanged;
    }

    /// <summary>
    /// Represents a root form node in the internal form graph.
    /// </summary>
    public interface IInternalRootNode : Pelravel.Responder.Core.DataModel.Services.Form.Node.IRootNode, Pelravel.Responder.Core.DataModel.Services.Form.Field.IHasEffectiveMode, IInternalNode, IInternalNodeCompleteStatus
    {
        /// <summary>
        /// Synchronization object for thread safety.
        /// </summary>
        object Lock { get; }

        // ---- General form ----

        Configuration.Models.Agency.Forms.Info.IFormInfo FormInfo { get; }

        /// <summary>
        /// Performs an internal edit operation with appropriate thread safety mechanisms in place.
        /// <para>
        /// Thread-safety: This method is thread-safe, using a synchronization lock object and care with stored update
        /// actions.
        /// </para>
        /// <para>
        /// Re-entrancy: The passed update <paramref name="update"/> may recursively call this method again from the first thread.
        /// </para>
        /// </summary>
        /// <param name="update">An action to perform within the context of a median update operation, under the
        /// appropriate synchronization context(s).
        /// Passes mutable version of context for edit operation.</param>
        void Edit(Action<IFormUpdateContext> update);

        /// <summary>
        /// Process an entity copy at the form level. This is raised when a related entity is copied to the user.
        /// </summary>
        /// <param name="entity">The entity that has been copied to the user.</param>
        /// <param name="context">Context object to collect changes in bulk.</param>
        void OnEntityCopied(IEntityData entity, IFormUpdateContext context);

        /// <summary>
        /// Called when a victim receipt is issued.
        /// </summary>
        void OnVictimReceiptIssued(IEntityData entity, IVictimReceiptData victimReceiptData, IFormUpdateContext context);
    }
}
