/*
 * Combines the account's sync state into one aggregator, and also exposes the notes, forms and
 * evidence parts separately so both the total and each source can be read.
 */
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Records.Sync;

/// <summary>
/// Tracks a global record sync status for all forms/notes/evidence for the current account
/// </summary>
public interface IGlobalSyncStatus : ISyncStatusAggregator
{
    ISyncStatusAggregator NotesSync { get; }
    ISyncStatusAggregator FormsSync { get; }
    ISyncStatusAggregator EvidenceSync { get; }
}
