using System.Runtime.CompilerServices;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

/// <summary>
/// Interface for a node with children. The children may be ordered or unordered depending
/// on the type of element that implements this interface.
/// </summary>
/// <typeparam name="TChild">The type of children contained by the node.</typeparam>
public interface ICompositeNode<out TChild> : INode, INodeCompleteStatus
	where TChild : INode
{
	/// <summary>
	/// Gets the children of this node.
	/// </summary>
	IReadOnlyCollection<TChild> Children { get; }

	/// <summary>
	/// Gets a child by name.
	/// </summary>
	/// <param name="name">The name of the property to get.</param>
	/// <returns>The <see cref="ICompositeNode{TChild}"/> for the named child property, or null if no child with that name exists.</returns>
	/// <remarks>
	/// The <paramref name="name"/> matching is case-sensitive.
	/// </remarks>
	TChild GetChildByName( string name );
}
