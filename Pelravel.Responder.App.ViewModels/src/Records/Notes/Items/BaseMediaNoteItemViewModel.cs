/*
 * Holds the parts shared by every media note item view model: the note item and UI context, a sync
 * status view model and an info panel view model, plus the file name and display date read from
 * the evidence item. Sync status changes are re-raised as this object's own SyncStatusChanged,
 * with itself as the sender.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

/// <summary>
/// A base class for all <see cref="IMediaNoteItem"/> view models.
/// </summary>
public abstract class BaseMediaNoteItemViewModel<T> : BaseNoteItemViewModel<T>, IMediaNoteItemViewModel
    where T : IMediaNoteItem
{
    protected readonly IUiContext UiContext;
    protected readonly T MediaEntryItem;

    protected BaseMediaNoteItemViewModel(ILogger<BaseMediaNoteItemViewModel<T>> logger, IUiContext uiContext, T item) : base(logger,uiContext)
    {
        Initialize(item);
        UiContext = uiContext;
        MediaEntryItem = item;

        SyncStatusViewModel = new MediaNoteItemSyncViewModel(item, uiContext);
        NoteItemInfo = uiContext.ParameterizedViewModelFactory.CreateViewModel<MediaNoteItemInfo, IMediaNoteItem>(item);

        SyncStatusViewModel.SyncStatusChanged += SyncStatusViewModel_SyncStatusChanged;
    }

    public string Id => MediaEntryItem.Id;

    public IEvidenceItem EvidenceItem => MediaEntryItem.EvidenceItem;

    public MediaNoteItemInfo NoteItemInfo { get; }

    public MediaNoteItemSyncViewModel SyncStatusViewModel { get; }

    public bool IsImported => MediaEntryItem.EvidenceItem.IsImported;

    public string? FileName => MediaEntryItem.EvidenceItem.OriginalFileName;

    /// <summary>
    /// Imported items show their import time and captured items show their start time; either value
    /// may be null.
    /// </summary>
    public DateTimeOffset? DisplayDate => IsImported ? MediaEntryItem.EvidenceItem.ImportTime : MediaEntryItem.EvidenceItem.StartTime;

    void SyncStatusViewModel_SyncStatusChanged(object sender, EventArgs e)
    {
        SyncStatusChanged?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler SyncStatusChanged;

    /// <summary>
    /// Base cleanup runs first. The forwarding handler is then detached and the info view model
    /// destroyed, which drops its evidence and parent note subscriptions.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();

        SyncStatusViewModel.SyncStatusChanged -= SyncStatusViewModel_SyncStatusChanged;
        NoteItemInfo.Destroy();
    }
}
