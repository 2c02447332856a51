using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.Records.Services.Model.Note.Items;

public interface IMediaNoteItem : INoteItem
{
    string Id { get; } // a new guid that is the ItemId in the dto, NOT the evidence id
    string EvidenceId { get; } // this will be the attached media ID
    IEvidenceItem EvidenceItem { get; }
    EvidenceType EvidenceType { get; }
    string ContentType { get; }

    ISyncStatusSummary SyncStatusSummary { get; }
}
