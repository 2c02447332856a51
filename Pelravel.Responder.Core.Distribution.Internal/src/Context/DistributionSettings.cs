/*
 * Holds the distribution base address and retry backoff settings, and builds a fresh backoff
 * strategy from those settings each time it is read.
 */
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using Pelravel.Responder.Infrastructure.Comms.Internal.Context;

namespace Pelravel.Responder.Core.Distribution.Internal.Context;

public class DistributionSettings
{
    public string BaseUrl { get; set; }

    public BackoffSettings RetryBackoff { get; set; }

    public IBackoffStrategy RetryBackoffStrategy => RetryBackoff.ToBackoffStrategy();
}
