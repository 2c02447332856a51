/*
 * A node's issues, split into intrinsic and effective sets, with a priority effective issue that
 * may be null and an event when the effective issues change.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public interface INodeIssues : IDisposable
{
	event EventHandler? EffectiveIssuesChanged;

	IReadOnlyCollection<IIssue> IntrinsicIssues { get; }

	IReadOnlyCollection<IIssue> EffectiveIssues { get; }

	IIssue? PriorityEffectiveIssue { get; }
}
