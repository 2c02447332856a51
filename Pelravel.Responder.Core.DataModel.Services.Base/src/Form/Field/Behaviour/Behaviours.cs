/*
 * Holds the contracts that attach behaviours to form nodes. IBehaviour adds Deactivate to
 * IDisposable, and IBehaviour<TNode> adds Activate, which takes the node together with an
 * IFormUpdateContext so that changes made while attaching are collected in bulk. TNode is
 * contravariant, so a behaviour written for a broader node type can be used where a narrower node
 * type is expected. The lifecycle is: Activate once, then Deactivate before calling Activate again
 * with another node. IDependentChoiceFilter follows the same activate and deactivate pairing for a
 * code field, and exposes its filtered codes with two change events.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour
{
    /// <summary>
    /// Represents a behaviour that can be attached to a field.
    /// </summary>
    /// <typeparam name="TNode">The type of field to which the behaviour is applicable.</typeparam>
    public interface IBehaviour<in TNode> : IBehaviour
        where TNode : INode
    {
        /// <summary>
        /// Activate the behaviour. This method should only be called once. To change the field instance, the behaviour
        /// should first be deactivated before activating with a new instance.
        /// </summary>
        /// <param name="node">The node of type <typeparamref name="TNode"/> to which the behavior will be applied.</param>
        /// <param name="context">Context object to collect changes in bulk.</param>
        void Activate(TNode node, IFormUpdateContext context);
    }

    /// <summary>
    /// A behaviour is akin to a subscriber that can be attached to a field to provide one component of the complete
    /// behavior of a field.
    /// Future behaviour components could subscribe to another behaviour (rather than the field) in order to
    /// create behaviour chains.
    /// The behaviour tree is entirely separate from the data-flow tree, which is handled within the field.
    /// </summary>
    public interface IBehaviour : IDisposable
    {
        /// <summary>
        /// Deactivate the behaviour leaving the behaviour in a neutral, unloaded state. This method allows for a 
        /// behaviour instance to be reused with another field.
        /// </summary>
        void Deactivate();
    }

    /// <summary>
    /// Filters the code list of an ICodeField; FilteredCodes is the value to read again after
    /// either event is raised. It does not derive from IBehaviour, so it has no Dispose, but it
    /// keeps the same Activate and Deactivate pairing. FilteredCodesChanged is a plain
    /// EventHandler, while InternalFilteredCodesChanged also hands listeners the
    /// IFormUpdateContext, so they can record their changes in that context.
    /// </summary>
    public interface IDependentChoiceFilter
    {
        /// <summary>
        /// Event raised when codes list is changed and filtering applied.
        /// </summary>
        event EventHandler FilteredCodesChanged;
        /// <summary>
        /// Event raised when codes list is changed and filtering applied.
        /// </summary>
        event EventHandler<IFormUpdateContext> InternalFilteredCodesChanged;

        /// <summary>
        /// Gets the filtered list of codes based on the dependent codes set.
        /// </summary>
        IEnumerable<Code> FilteredCodes { get; }

        /// <summary>
        /// Activate the filter with a specific field/node context.
        /// </summary>
        /// <param name="dependentField">The field to filter code lists for.</param>
        /// <param name="context">An update context for the context</param>
        void Activate(ICodeField dependentField, IFormUpdateContext context);

        /// <summary>
        /// Deactivate the filter, detaching it from the dependent field.
        /// </summary>
        void Deactivate();
    }
}
