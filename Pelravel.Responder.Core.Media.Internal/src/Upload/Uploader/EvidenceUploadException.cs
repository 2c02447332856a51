/*
 * Wraps a gateway error from an upload step and carries a flag telling callers whether the upload
 * must be restarted; the two-argument constructor leaves that flag false.
 */
using System;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Uploader;

public class EvidenceUploadException : Exception
{
    public EvidenceUploadException(string message, Exception innerException)
        : base(message, innerException)
    {
    }

    public EvidenceUploadException(string message, Exception innerException, bool requireUploadRestart) : this(message, innerException)
    {
        RequireUploadRestart = requireUploadRestart;
    }

    public bool RequireUploadRestart { get; set; }
}
