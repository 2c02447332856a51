using System;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.ViewModels.Comms;

namespace Pelravel.Responder.App.ViewModels.Comms;

/// <summary>
/// Extension methods to enable conversion between different comms state types.
/// </summary>
public static class CommsStateExtensions
{
    /// <summary>
    /// Converts <see cref="CommsStatus"/> to a <see cref="CommsState"/>.
    /// </summary>
    /// <param name="status">The <see cref="CommsStatus"/> to convert.</param>
    /// <returns>The corresponding <see cref="CommsState"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// Thrown if the value passed to <paramref name="status"/> is not a valid <see cref="CommsStatus"/>.
    /// </exception>
    public static CommsState ToCommsState(this CommsStatus status)
    {
        return status switch
        {
            CommsStatus.Connected => CommsState.Connected,
            CommsStatus.Connecting => CommsState.Connecting,
            CommsStatus.Disconnected => CommsState.Disconnected,
            CommsStatus.NotAuthenticated => CommsState.NotAuthenticated,
            _ => throw new ArgumentOutOfRangeException(nameof(status), status, null)
        };
    }
}
