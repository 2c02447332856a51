/*
 * Ordered from Lowest (0) to Immediate (5); Lowest is the default value.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask
{
    public enum SchedulePriority { Lowest, BelowNormal, Normal, AboveNormal, High, Immediate }              
}
