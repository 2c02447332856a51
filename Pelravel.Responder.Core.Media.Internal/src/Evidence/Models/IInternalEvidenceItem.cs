/*
 * Internal view of an evidence item that services use to drive its capture, upload and description
 * lifecycle. Description state is tracked twice over, as a local save status and a server send
 * status. Both can be read together as a tuple and are moved on by the SetDescription methods,
 * with DescriptionStatusChanged signalling changes. SetDescriptionFromDownload is what applies
 * server copies from distribution changes.
 */
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description;
using Pelravel.Responder.Core.Media.Internal.Upload;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models;

public interface IInternalEvidenceItem : IEvidenceItem
{
    event EventHandler? DescriptionStatusChanged;
    
    IUploadMonitorInternal UploadMonitorInternal { get; }
    IInternalEvidenceRepresentations InternalEvidenceRepresentations { get; }
    
    bool ObsoleteRequested { get; }
    
    void InvalidateContentLink();
    void SetCapturing(string contentType);
    
    DescriptionSaveStatus DescriptionSaveStatus { get; }
    DescriptionSendStatus DescriptionSendStatus { get; }
    (DescriptionSaveStatus SaveStatus, DescriptionSendStatus SendStatus) DescriptionStatus { get; }

    SavedDescription ToDescriptionDto();

    void LoadSavedDescription(string? description, DescriptionSendStatus sendStatus);
    void SetDescriptionFromDownload(string? description);
    void SetDescriptionSaving();
    void SetDescriptionSaved();
    void SetDescriptionSaveError();
    void SetDescriptionSending();
    void SetDescriptionSent();
    void SetDescriptionSendError();
    void SetUploadComplete(string evidenceId);
    void SetUploading();
}
