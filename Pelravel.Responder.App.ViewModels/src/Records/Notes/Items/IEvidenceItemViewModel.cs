/*
 * Evidence item view model that pairs the item with its details panel and its sync status view
 * model. SyncStatusChanged tells listeners to refresh, and the display date may be absent.
 */
using System;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public interface IEvidenceItemViewModel : IDestructible
{
    event EventHandler SyncStatusChanged;

    string Id { get; }

    IEvidenceItem EvidenceItem { get; }

    IEvidenceItemInfo EvidenceItemInfo { get; }
    string FileName { get; }
    bool IsImported { get; }
    DateTimeOffset? DisplayDate { get; }
    EvidenceItemSyncViewModel SyncStatusViewModel { get; }
}
