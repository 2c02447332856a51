namespace Pelravel.Responder.Infrastructure.Comms.Backoff;

/// <summary>
/// Defines a backoff strategy for retrying operations.
/// </summary>
public interface IBackoffStrategy
{
    /// <summary>
    /// Gets the intervals for the backoff strategy.
    /// This enumerable should be finite unless retrying indefinitely is intended.
    /// The first interval is typically zero to attempt a retry immediately without delay.
    /// </summary>
    /// <returns>An <see cref="IEnumerable{TimeSpan}"/> of intervals for the backoff strategy.</returns>
    IEnumerable<TimeSpan> GetIntervals();
}
