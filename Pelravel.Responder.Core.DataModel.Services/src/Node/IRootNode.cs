/*
 * Top-level node that is activated for a stated reason and later deactivated; the current
 * ActivationReason is nullable.
 */
using System.Runtime.CompilerServices;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

/// <summary>
/// A root node in the form model, representing a root node in the form definition.
/// </summary>
public interface IRootNode : INode, INodeCompleteStatus
{

	ActivationReason? ActivationReason { get; }

	void Activate( ActivationReason reason );

	void Deactivate();
}

/// <summary>
/// A root node whose children are of a known type.
/// </summary>
public interface IRootNode<out TChild> : IRootNode, ICompositeNode<TChild>
	where TChild : INode
{
}
