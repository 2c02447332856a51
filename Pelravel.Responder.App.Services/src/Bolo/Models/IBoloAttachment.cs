/*
 * A file attached to an alert subject, backed by an evidence item, with an optional width and
 * height.
 */
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Services.Bolo.Models
{
    public interface IBoloAttachment
    {
        IBoloSubject Subject { get; }
        IEvidenceItem EvidenceItem { get; }
        string Id { get; }
        string FileName { get; }
        string MimeType { get; }
        int? Width { get; }
        int? Height { get; }
    }
}
