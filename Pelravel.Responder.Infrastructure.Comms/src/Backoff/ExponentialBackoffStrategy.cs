namespace Pelravel.Responder.Infrastructure.Comms.Backoff;

/// <summary>
/// Provides an exponential backoff strategy with configurable intervals, iterations, and multipliers.
/// </summary>
public class ExponentialBackoffStrategy : IBackoffStrategy
{
    private readonly TimeSpan _initialInterval;
    private readonly int? _maxIterations;
    private readonly TimeSpan? _maxInterval;
    private readonly bool _fastFirst;
    private readonly double _multiplier;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExponentialBackoffStrategy"/> class.
    /// </summary>
    /// <param name="initialInterval">The initial interval for the first attempt.</param>
    /// <param name="maxIterations">The maximum number of iterations. If null, there is no limit.</param>
    /// <param name="maxInterval">The maximum interval between attempts. If null, there is no limit.</param>
    /// <param name="fastFirst">Indicates whether the first interval should be zero (no wait). Default is true.</param>
    /// <param name="multiplier">The multiplier factor for exponential backoff. Default is 2.0.</param>
    public ExponentialBackoffStrategy(TimeSpan initialInterval, int? maxIterations = null,
        TimeSpan? maxInterval = null, bool fastFirst = true, double multiplier = 2.0)
    {
        _initialInterval = initialInterval;
        _maxIterations = maxIterations;
        _maxInterval = maxInterval;
        _fastFirst = fastFirst;
        _multiplier = multiplier;
    }

    /// <summary>
    /// Provides intervals for exponential backoff with or without a maximum iteration count.
    /// </summary>
    /// <returns>An enumerable of <see cref="TimeSpan"/> representing the intervals.</returns>
    public IEnumerable<TimeSpan> GetIntervals()
    {
        var intervals = GetInfiniteIntervals();

        // If _maxIterations has no value, return the infinite sequence.
        if (!_maxIterations.HasValue)
            return intervals;

        // Otherwise, return only the first _maxIterations intervals.
        return intervals.Take(_maxIterations.Value);
    }

    private IEnumerable<TimeSpan> GetInfiniteIntervals()
    {
        // Fast first: yield zero for the first retry.
        if (_fastFirst) yield return TimeSpan.Zero;

        // Exponential backoff.
        var timeSpan = _initialInterval;
        while (!_maxInterval.HasValue || timeSpan <= _maxInterval.Value)
        {
            yield return timeSpan;
            timeSpan *= _multiplier;
        }

        // Constant interval at maximum.
        while (true)
            yield return _maxInterval!.Value;

        // ReSharper disable once IteratorNeverReturns
    }
}
