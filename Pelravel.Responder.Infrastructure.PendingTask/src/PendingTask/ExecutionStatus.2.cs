namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

public enum ExecutionStatus
{
    Complete, //Indicates task completion (i.e., no longer 'pending' execution) and no failures raised during execution
    Failed, //Indicates at least one failure occurred during execution - deferring completion per BasePendingTask execution policy
}
