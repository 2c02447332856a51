/*
 * Upload progress stages reported by IUploadMonitor.Stage. CurrentStatus is a separate property,
 * so a stage such as Uploading can pair with Active, Inactive or Error.
 */
namespace Pelravel.Responder.Core.Media.Upload;

public enum EvidenceUploadStage
{
    /// <summary>
    /// We have not yet started preparing the upload
    /// </summary>
    New,
    /// <summary>
    /// We are preparing the upload, which may include checking if the file already exists on the server, or by other validation methods
    /// </summary>
    Preparing,
    /// <summary>
    /// Actively transferring bytes
    /// </summary>
    Uploading,
    /// <summary>
    /// After the file is sent to the API, a local/central validation may occur before the file is fully usable and active
    /// </summary>
    AwaitingValidation,
    /// <summary>
    /// The file is fully uploaded and usable
    /// </summary>
    Complete
}
