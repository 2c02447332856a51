using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Upload;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Models;

public interface IInternalEvidenceItem : IEvidenceItem
{
    IUploadMonitorInternal UploadMonitorInternal { get; }

    IInternalEvidenceRepresentations InternalEvidenceRepresentations { get; }

    bool ObsoleteRequested { get; }

    void InvalidateContentLink();

    void SetCapturing(string contentType);

    void SetUploadComplete(string evidenceId);

    void SetUploading();
}
