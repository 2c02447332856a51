using Pelravel.Responder.Infrastructure.Util.File;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Media.Capture.File;

public enum FileMediaCaptureError
{
    None,
    ExceedsFileSize,
    Unknown
}

public interface IFileMediaCapture
{
    string Filename { get; }
    DateTimeOffset CreationDate { get; set; }
    FileSize FileSize { get; }
    FileMediaCaptureError Error { get; }
    string FilePath { get; }
    Task<object> GetThumbnailAsync();
}
