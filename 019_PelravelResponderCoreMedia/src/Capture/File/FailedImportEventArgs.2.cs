using System;

namespace Pelravel.Responder.Core.Media.Capture.File;

public class FailedImportEventArgs : EventArgs
{
    public FailedImportEventArgs(int numberOfFailures)
    {
        NumberOfFailures = numberOfFailures;
    }

    public int NumberOfFailures { get; }
}
