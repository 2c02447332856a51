/*
 * Runs a recall request asynchronously and publishes its progress through Status, which moves
 * among Idle, Recalling, Success and Error. StatusChanged reports each change.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;

public enum RecallStatus
{
    Idle,
    Recalling,
    Success,
    Error,
}

public interface IRecallManager
{
    event EventHandler<RecallStatusChangedEventArgs>? StatusChanged;
    RecallStatus Status { get; }

    Task RequestRecallAsync(WorkflowUpdateRequest properties);
}
