using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Structure
{
    /// <summary>
    /// Node visitor - a call back function that is invoked for each element in the tree.
    /// Tree visitor will visit the parent then the descendants.
    /// </summary>
    public delegate void NodeVisitor(IInternalNode node);

    /// <summary>
    /// Object with a tree structure with one parent and multiple descendants (children), with no loops.
    /// </summary>
    public interface IVisitable
    {
        /// <summary>
        /// Visit this node and descendants in the tree in a defined order (typically parent followed by children
        /// in an arbitrary order).
        /// </summary>
        /// <param name="visitor">Callback function executed for each element visited.</param>
        void Accept(NodeVisitor visitor);
    }

    /// <summary>
    /// Usage context of the node (for searching or editing).
    /// </summary>
    public enum NodeSaveOptions
    {
        /// <summary>
        /// Nothing is customized.
        /// </summary>
        AllData,

        /// <summary>
        /// Node save state does not contain internal state and navigation state (former parent). Row IDs are regenerated to avoid duplicate IDs.
        /// The node may be a "detached" root. Note that node clone and node copy operations differ. In case of a clone,
        /// row UUIDs are preserved. This is the difference.
        /// </summary>
        CopyableData
    }

    /// <summary>
    /// When a value is copied to another node, this option indicates whether the target node value should be overwritten or not.
    /// </summary>
    public enum OverwriteMode
    {
        Default,

        DefaultOrPrefix,

        Always
    }
}
