namespace Pelravel.Responder.Core.Media.Evidence;

public interface IEvidenceStateChangedListener
{
    void OnMetadataChanged()
    {
    }

    void OnStateChanged()
    {
    }

    void UploadMonitorStateChanged()
    {
    }
}
