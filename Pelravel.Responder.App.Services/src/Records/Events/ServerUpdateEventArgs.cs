/*
 * Event data holding one read-only flag that says whether the body was updated.
 */
using System;

namespace Pelravel.Responder.App.Services.Records.Events;

public class ServerUpdateEventArgs : EventArgs
{
    public bool IsBodyUpdated { get; }

    public ServerUpdateEventArgs(bool isBodyUpdated)
    {
        IsBodyUpdated = isBodyUpdated;
    }
}
