/*
 * Gives a node's current set of issues, at most one priority issue, and an event for when that set
 * changes.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;

public interface INodeIssues : IDisposable
{
	IReadOnlyCollection<IIssue> Issues { get; }
	IIssue? PriorityIssue { get; }
	event EventHandler IssuesChanged;
}
