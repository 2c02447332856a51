/*
 * Configuration for comms status polling: a fixed network poll interval, given as an XML duration
 * string, and the connectivity poll backoff. Both are parsed again on every property read.
 */
using System.Xml;
using Pelravel.Responder.Infrastructure.Comms.Backoff;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Context;

public class CommsStatusSettings
{
    public BackoffSettings ConnectivityPollBackoff { get; set; }

    public string NetworkPollIntervalDuration { get; set; }


    public TimeSpan NetworkPollInterval => XmlConvert.ToTimeSpan(NetworkPollIntervalDuration);

    public IBackoffStrategy ConnectivityPollBackoffStrategy => ConnectivityPollBackoff.ToBackoffStrategy();
}
