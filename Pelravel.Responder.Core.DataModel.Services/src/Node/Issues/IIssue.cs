/*
 * A validation issue carrying a message, severity, source, online and stale flags, and the
 * completeness stages it blocks. Issues are comparable, so they can be sorted.
 */
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public interface IIssue : IComparable<IIssue>, IDisposable
{
	IDynamicLabel? Message { get; }

	Configuration.Models.Shared.Behaviour.Validation.ValidationSeverity Severity { get; }

	IssueSource Source { get; }

	bool IsOnline { get; }

	bool IsStale { get; }

	Configuration.Models.Agency.Forms.Body.Mode.CompletenessStage BlockedStages { get; }
}
