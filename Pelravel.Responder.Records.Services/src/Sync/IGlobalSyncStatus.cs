/*
 * The overall sync status, with separate aggregators for notes, forms and evidence.
 */
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.Records.Services.Sync;

public interface IGlobalSyncStatus : ISyncStatusAggregator, ISyncStatusSummary
{
    ISyncStatusAggregator NotesSync { get; }
    ISyncStatusAggregator FormsSync { get; }
    ISyncStatusAggregator EvidenceSync { get; }
}
