/*
 * Event data holding the count of failed file imports, raised through
 * IFileMediaCaptureService.FailureRaised.
 */
namespace Pelravel.Responder.Core.Media.Capture.File;

public class FailedImportEventArgs : System.EventArgs
{
    public int NumberOfFailures { get; }
    public FailedImportEventArgs(int numberOfFailures)
    {
        NumberOfFailures = numberOfFailures;
    }
}
