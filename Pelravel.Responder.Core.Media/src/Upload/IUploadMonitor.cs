/*
 * Reports one upload's stage, its status, and its original and uploaded file sizes, with each size
 * having its own change event.
 */
using Pelravel.Responder.Infrastructure.Util.File;

namespace Pelravel.Responder.Core.Media.Upload;

public interface IUploadMonitor
{
    event System.EventHandler OriginalFileSizeChanged;
    event System.EventHandler UploadedFileSizeChanged;
    event System.EventHandler StateChanged;
    EvidenceUploadStage Stage { get; }
    CurrentStatus Status { get; }
    FileSize OriginalFileSize { get; }
    FileSize UploadedFileSize { get; }
}
