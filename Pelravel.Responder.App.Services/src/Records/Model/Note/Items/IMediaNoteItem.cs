/*
 * Defines a note item backed by one evidence item, exposing its key, type and content type, plus
 * its own sync status summary.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Items;

public interface IMediaNoteItem : INoteItem
{
    string Id { get; }
    EvidenceKey EvidenceKey { get; }
    IEvidenceItem EvidenceItem { get; }
    EvidenceType EvidenceType { get; }
    string ContentType { get; }
    ISyncStatusSummary SyncStatusSummary { get; }
}
