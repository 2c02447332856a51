/*
 * Callbacks for changes to an evidence item; each has an empty default body, so an implementer
 * overrides only the ones it needs.
 */
using Pelravel.Responder.Core.Media.Capture.Media;
using Pelravel.Responder.Core.Media.Upload;

namespace Pelravel.Responder.Core.Media.Evidence;

public interface IEvidenceStateChangedListener
{
    void OnStateChanged() { }
    void OnMetadataChanged() { } // if data was changed after being downloaded.
    void UploadMonitorStateChanged() { } //upload stage or status changed.
}
