/*
 * Base contract for every node of the form model: a name, links to parent and root, issues,
 * visibility with a change event, and disposal.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

/// <summary>
/// A node in the status model that represents a definition from the form.
/// </summary>
public interface INode : INodeCompleteStatus, IDisposable
{
	event EventHandler? VisibilityChanged;

	/// <summary>
	/// The name of this node in the definition.  This will be unique within this form by full path
	/// (e.g. "/root/scene/incident/address").
	/// </summary>
	string Name { get; }

	/// <summary>
	/// Null when the node has no parent.
	/// </summary>
	INode? ParentNode { get; }

	/// <summary>
	/// Declared nullable, so callers check it before walking to the root.
	/// </summary>
	IRootNode? RootNode { get; }

	/// <summary>
	/// May be null, so check it before reading issues.
	/// </summary>
	INodeIssues? Issues { get; }

	bool IsVisible { get; }
}
