/*
 * Base for view models that wrap one evidence item and its info: Initialize stores both, creates
 * the sync status view model and subscribes to the item's representation, description, metadata
 * and state events. Every one of those events queues UpdateState through the dispatch service, and
 * subclasses override UpdateState to raise their own properties. Sync status changes are passed on
 * as this view model's own SyncStatusChanged event. Destroy unhooks everything and destroys the
 * sync view model and the info.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Items;

public abstract class BaseEvidenceItemViewModel : BaseLoggingViewModel, IEvidenceItemViewModel, IParameterizedViewModel<IEvidenceItem, IEvidenceItemInfo>
{
    protected BaseEvidenceItemViewModel(ILogger<BaseEvidenceItemViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext)
    {
    }

    /// <summary>
    /// The info and item are set before the event hooks, and UpdateState runs once at the end, so
    /// display date and description are filled before any event fires.
    /// </summary>
    public virtual void Initialize(IEvidenceItem evidenceItem, IEvidenceItemInfo itemInfo)
    {
        EvidenceItemInfo = itemInfo;

        EvidenceItem = evidenceItem;
        SyncStatusViewModel = new EvidenceItemSyncViewModel(evidenceItem, _uiContext);

        EvidenceItem.EvidenceRepresentations.RepresentationAvailable += DispatchModelStateChanged;
        EvidenceItem.DescriptionChanged += DispatchModelStateChanged;
        EvidenceItem.MetaDataChanged += DispatchModelStateChanged;
        // Four separate events share one handler, so any of them leads to a complete UpdateState
        // rather than a partial update.
        EvidenceItem.StateChanged += DispatchModelStateChanged;

        SyncStatusViewModel.SyncStatusChanged += SyncStatusViewModelOnSyncStatusChanged;

        UpdateState();
    }
    
    public IEvidenceItemInfo EvidenceItemInfo { get; private set; }

    public IEvidenceItem EvidenceItem { get; private set; }
    public EvidenceItemSyncViewModel SyncStatusViewModel { get; private set; }
    public string Id => EvidenceItem.Id;
    public string EvidenceId => EvidenceItem.EvidenceKey?.EvidenceId;
    public bool IsImported => EvidenceItem.IsImported;
    public string FileName => EvidenceItem.OriginalFileName;
    public string Description => _description;

    public DateTimeOffset? DisplayDate => _displayDate;
    public event EventHandler SyncStatusChanged;

    #region 

    public virtual void OnShown()
    {
    }

    protected virtual void UpdateState()
    {
        DateTimeOffset? displayDate = EvidenceItem.GetDisplayDate();
        // SetProperty is given explicit property names because the backing fields are assigned
        // here and not through property setters.
        SetProperty(ref _displayDate, displayDate, nameof(DisplayDate));
        SetProperty(ref _description, EvidenceItem.Description, nameof(Description));
    }

    protected void DispatchModelStateChanged(object sender, EventArgs e)
    {
        // Queues UpdateState on the dispatch service instead of running it on the thread that
        // raised the event.
        _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void SyncStatusViewModelOnSyncStatusChanged(object sender, EventArgs e)
    {
        // The sender is replaced with this view model, so listeners see the item view model and
        // not the sync view model.
        SyncStatusChanged?.Invoke(this, e);
    }

    public virtual void Destroy()
    {
        // The null checks let Destroy run on an instance that was never initialized.
        if(SyncStatusViewModel != null)
        {
            SyncStatusViewModel.SyncStatusChanged -= SyncStatusViewModelOnSyncStatusChanged;
            SyncStatusViewModel?.Destroy();
        }

        if (EvidenceItem != null)
        {
            EvidenceItem.EvidenceRepresentations.RepresentationAvailable -= DispatchModelStateChanged;
            EvidenceItem.DescriptionChanged -= DispatchModelStateChanged;
            EvidenceItem.MetaDataChanged -= DispatchModelStateChanged;
            EvidenceItem.StateChanged -= DispatchModelStateChanged;
        }

        EvidenceItemInfo?.Destroy();
    }

    #endregion
    
    #region Data

    private DateTimeOffset? _displayDate;
    private string _description;

    #endregion
}
