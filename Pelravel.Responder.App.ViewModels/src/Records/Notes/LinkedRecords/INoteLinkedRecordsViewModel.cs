/*
 * Linked records of a note, summarised as one sync status for display.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;

public interface INoteLinkedRecordsViewModel : IDestructible
{
    SyncStatus SummarySyncIndicator { get; }
}
