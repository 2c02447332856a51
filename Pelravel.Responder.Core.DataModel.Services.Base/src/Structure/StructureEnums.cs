using System;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure
{
    /// <summary>
    /// Overwrite mode of fields when updating its value from saved update.
    /// </summary>
    public enum OverwriteMode
    {
        /// <summary>Default.</summary>
        Default = 0,

        /// <summary>Selects default-to-prefix cascade rule.</summary>
        DefaultOrPrefix = 1,

        /// <summary>Always updates</summary>
        Always = 2,
    }

    /// <summary>
    /// Delegate to visit nodes.
    /// </summary>
    public delegate void NodeVisitor(IInternalNode node);

    /// <summary>
    /// Interface to support node visits.
    /// </summary>
    public interface IVisitable
    {
        /// <summary>
        /// Accept a visitor.
        /// </summary>
        void Accept(NodeVisitor visitor);
    }
}
