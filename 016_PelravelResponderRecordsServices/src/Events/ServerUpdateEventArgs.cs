using System;

namespace Pelravel.Responder.Records.Services.Events;

public class ServerUpdateEventArgs : EventArgs
{
    public bool IsBodyUpdated { get; }

    public ServerUpdateEventArgs(bool isBodyUpdated)
    {
        IsBodyUpdated = isBodyUpdated;
    }
}
