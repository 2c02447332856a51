/*
 * Holds backoff configuration as strings and nullable numbers, and turns it into an exponential
 * backoff strategy. Durations are XML duration strings parsed by XmlConvert.ToTimeSpan, for
 * example "PT5S" for five seconds. An unset FastFirst becomes true and an unset Multiplier becomes
 * 2.
 */
using System.Xml;
using Pelravel.Responder.Infrastructure.Comms.Backoff;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Context;

public class BackoffSettings
{
    public string InitialIntervalDuration { get; set; }

    public int? MaxIterations { get; set; }

    public string? MaxIntervalDuration { get; set; }

    public bool? FastFirst { get; set; }

    public double? Multiplier { get; set; }


    /// <summary>
    /// A malformed duration string only throws FormatException when ToBackoffStrategy runs, not
    /// when the property is set.
    /// </summary>
    private TimeSpan InitialInterval => XmlConvert.ToTimeSpan(InitialIntervalDuration);

    /// <summary>
    /// A null MaxIntervalDuration passes no maximum interval to the strategy.
    /// </summary>
    private TimeSpan? MaxInterval => (MaxIntervalDuration != null) ? XmlConvert.ToTimeSpan(MaxIntervalDuration) : null;

    public IBackoffStrategy ToBackoffStrategy()
    {
        return new ExponentialBackoffStrategy(
            InitialInterval,
            MaxIterations,
            MaxInterval,
            FastFirst.GetValueOrDefault(true),
            Multiplier.GetValueOrDefault(2d));
    }
}
