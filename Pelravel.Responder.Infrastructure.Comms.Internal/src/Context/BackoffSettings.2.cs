/*
 * Turns bound backoff options into an ExponentialBackoffStrategy, parsing durations as XML Schema
 * duration strings such as "PT5S" for five seconds.
 */
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using System;
using System.Xml;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Context
{
    public class BackoffSettings
    {
        public string InitialIntervalDuration { get; set; }
        public int? MaxIterations { get; set; }
        public string MaxIntervalDuration { get; set; }
        public bool? FastFirst { get; set; }
        public double? Multiplier { get; set; }

        private TimeSpan InitialInterval => XmlConvert.ToTimeSpan(InitialIntervalDuration);

        /// <summary>
        /// A null duration leaves the maximum interval unset instead of being parsed.
        /// </summary>
        private TimeSpan? MaxInterval => MaxIntervalDuration != null ? XmlConvert.ToTimeSpan(MaxIntervalDuration) : null;

        public IBackoffStrategy ToBackoffStrategy()
        {
            // Unset FastFirst becomes true and unset Multiplier becomes 2, while MaxIterations
            // passes through with null included.
            return new ExponentialBackoffStrategy(
                InitialInterval, MaxIterations, MaxInterval, FastFirst.GetValueOrDefault(true), Multiplier.GetValueOrDefault(2));
        }
    }
}
