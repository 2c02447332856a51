/*
 * Two-value outcome of a run: Complete or Failed.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask
{
    public enum ExecutionStatus { Complete, Failed }
}
