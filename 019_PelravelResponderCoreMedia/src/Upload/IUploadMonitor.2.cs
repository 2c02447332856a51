using Pelravel.Responder.Infrastructure.Util.File;
using System;

namespace Pelravel.Responder.Core.Media.Upload;

public interface IUploadMonitor
{
    event EventHandler OriginalFileSizeChanged;
    event EventHandler UploadedFileSizeChanged;
    event EventHandler StateChanged;

    EvidenceUploadStage Stage { get; }
    CurrentStatus Status { get; }
    FileSize OriginalFileSize { get; }
    FileSize UploadedFileSize { get; }
}
