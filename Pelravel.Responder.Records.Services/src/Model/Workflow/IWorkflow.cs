using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Model.FormAction;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

// this is a *live* workflow object (since the user action *can* change it)
public interface IWorkflow : IDisposable
{
    event EventHandler WorkflowStateChanged;

    IWorkflowState WorkflowState { get; }
    CurrentStateSentStatus? SentStatus { get; }

    bool IsShareWorkflow { get; }
    bool IsReviewWorkflow { get; }
    IReadOnlyList<IFormAction> UserActions { get; }
}
