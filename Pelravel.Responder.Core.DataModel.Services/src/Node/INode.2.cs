using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

/// <summary>
///     A basic unit of hierarchy in the model, that intrinsically has a `Name`, a `ParentNode`, and a `RootNode`.
/// </summary>
public interface INode : INodeCompleteStatus, IDisposable
{
    /// <summary>
    ///     The name of the field, relative to its parent node
    /// </summary>
    string Name { get; }

    /// <summary>
    ///     The parent node of this node instance
    /// </summary>
    INode? ParentNode { get; }

    /// <summary>
    ///     The root node of this node instance
    /// </summary>
    IRootNode RootNode { get; }

    /// <summary>
    ///     A set of issues that can contain 0 or more issues that can be raised by the view for presentation
    /// </summary>
    INodeIssues Issues { get; }

    /// <summary>
    ///     If the node is visible in the form based upon its mode.
    /// </summary>
    bool IsVisible { get; }
}
