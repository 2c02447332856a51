/*
 * Describes one issue on a form node: its message, severity, origin and the completeness stages it
 * blocks. Issues can be compared with each other, for example to sort them, and are disposable.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public interface IIssue : IComparable<IIssue>, IDisposable
{
	IDynamicLabel Message { get; }
	ValidationSeverity Severity { get; }
	IssueSource Source { get; }
	CompletenessStage BlockedStages { get; }
}
