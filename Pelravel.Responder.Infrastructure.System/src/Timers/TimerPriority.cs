/*
 * Chooses the timer kind for CreateForegroundTimer, where Low is the default.
 */
namespace Pelravel.Responder.Infrastructure.System.Timers
{
    public enum TimerPriority
    {
        Low,
        High
    }
}
