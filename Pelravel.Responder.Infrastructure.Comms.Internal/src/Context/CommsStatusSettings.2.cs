/*
 * Groups the connectivity poll backoff and network poll interval settings, and builds a fresh
 * TimeSpan or backoff strategy from them on every access.
 */
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using System;
using System.Xml;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Context
{
    public class CommsStatusSettings
    {
        public BackoffSettings ConnectivityPollBackoff { get; set; }
        public string NetworkPollIntervalDuration { get; set; }

        public TimeSpan NetworkPollInterval => XmlConvert.ToTimeSpan(NetworkPollIntervalDuration);

        public IBackoffStrategy ConnectivityPollBackoffStrategy => ConnectivityPollBackoff.ToBackoffStrategy();
    }
}
