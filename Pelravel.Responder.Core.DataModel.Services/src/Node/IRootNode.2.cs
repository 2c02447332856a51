/*
 * Declares a top-level form node that is activated with a reason, deactivated and disposed, while
 * also reporting its completion status.
 */
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Node;

public interface IRootNode : INode, INodeCompleteStatus, IDisposable
{
	ActivationReason? ActivationReason { get; }
	void Activate(ActivationReason reason);
	void Deactivate();
}
