namespace Pelravel.Responder.Core.Media.Upload;

public enum EvidenceUploadStage
{
    New,
    Preparing,
    Uploading,
    AwaitingValidation,
    Complete
}
