using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Node
{
    /// <summary>
    /// A component that represents a container composed of multiple nodes, aligned with the state management
    /// framework.
    /// </summary>
    /// <typeparam name="TChildInternal">Type of fields.</typeparam>
    public interface IInternalCompositeNode<out TChildInternal> : IInternalCompositeNode
        where TChildInternal : IInternalNode
    {
        /// <summary>
        /// Fields contained within this form section.
        /// </summary>
        IReadOnlyCollection<TChildInternal> ChildrenInternal { get; }
    }

    /// <summary>
    /// A container sub-form comprised of multiple nodes, compliant with the state management framework.
    /// </summary>
    public interface IInternalCompositeNode : IInternalNode
    {
        /// <summary>
        /// Event based on the internal state of the node that is raised at an appropriate time (once) after all
        /// nodes in this composite are activated.
        /// </summary>
        event InternalUpdateEvent<IFormUpdateContext> InternalChildrenActivated;
    }
}
