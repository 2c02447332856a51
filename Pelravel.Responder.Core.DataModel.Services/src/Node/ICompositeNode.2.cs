namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

/// <summary>
///     A `Node` that has `Child` nodes.
/// </summary>
public interface ICompositeNode<out TChild> : INode where TChild : INode
{
    IReadOnlyCollection<TChild> Children { get; }
    TChild? GetChildByName(string name);
}
