/*
 * Groups a note's media items by the evidence item they reference and aggregates their sync
 * status. ItemAdded and ItemRemoved carry the affected group, and GetItemReferenceCount reports
 * how often one evidence item is referenced.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Records.Model.Note.Items;

public interface INoteEvidenceItemCollection : ISyncStatusAggregator
{
    event EventHandler<INoteEvidenceItemReferences>? ItemAdded;
    event EventHandler<INoteEvidenceItemReferences>? ItemRemoved;
    IReadOnlyCollection<INoteEvidenceItemReferences> Values { get; }

    int EvidenceCount { get; }
    int GetItemReferenceCount(IEvidenceItem item);
}
