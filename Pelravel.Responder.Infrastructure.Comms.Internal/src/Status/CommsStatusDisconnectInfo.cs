/*
 * Wraps a nullable disconnection time that stays settable after construction, so holders can
 * update or clear it.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.Status;

public class CommsStatusDisconnectInfo
{
    public CommsStatusDisconnectInfo(DateTimeOffset? disconnectedAt)
    {
        DisconnectedAt = disconnectedAt;
    }

    public DateTimeOffset? DisconnectedAt { get; set; }
}
