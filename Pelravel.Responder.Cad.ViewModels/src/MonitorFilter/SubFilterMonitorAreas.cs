/*
 * Filter entry that shows the current session's monitor areas as text and whether a pending
 * monitor-areas transaction is in progress. The constructor subscribes to the session's change
 * event and to the transaction's status event, then computes both values once. Each handler queues
 * its refresh to the dispatcher. A session change also raises the filter-changed notification.
 * Destroy removes both subscriptions.
 */
namespace Pelravel.Responder.Cad.ViewModels.MonitorFilter;

using Extensions;
using Infrastructure.ViewModels.Context;
using Infrastructure.ViewModels.MvvmSupport.Command;
using Services.Models;
using Services.Models.MonitorAreas;
using Services.Models.Transaction;
using Services.Services;

public class SubFilterMonitorAreas : BaseCadMonitorFilter, ICadMonitorSubFilter
{
    private readonly IUiContext _uiContext;
    private readonly ICadCurrentSession _currentSession;
    private readonly ICadCodedValueSource _codedValueSource;

    private ActionCommand _openMonitorAreasCommand;
    private readonly IPendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
    private string _selectedAreas;
    private bool _isUpdating;

    public SubFilterMonitorAreas(IUiContext uiContext, ICadService cadService, ICadCodedValueSource codedValueSource)
    {
        _uiContext = uiContext;
        _codedValueSource = codedValueSource;

        _currentSession = cadService.CurrentSession;
        _currentSession.SessionChanged += OnSessionChanged;

        // Read once here and kept for the object's lifetime. When it is null, no status handler is
        // attached and IsUpdating stays false.
        _pendingMonitorAreasTransaction = _currentSession.PendingMonitorAreasTransaction;
        if (_pendingMonitorAreasTransaction is not null)
        {
            _pendingMonitorAreasTransaction.StatusChanged += PendingMonitorAreasTransactionOnStatusChanged;
        }

        // The initial values are computed directly in the constructor, not through the dispatcher.
        UpdateSelectedAreas();
        UpdateIsUpdating();
    }

    /// <summary>
    /// Created on first access and then reused.
    /// </summary>
    public ActionCommand OpenMonitorAreasCommand => _openMonitorAreasCommand ??= new ActionCommand(OpenMonitorAreas);

    public string SelectedAreas
    {
        get => _selectedAreas;
        private set => SetProperty(ref _selectedAreas, value);
    }

    public bool IsUpdating
    {
        get => _isUpdating;
        private set => SetProperty(ref _isUpdating, value);
    }

    public bool IsFilterModified()
    {
        return false;
    }

    public void ResetFilter()
    {
    }

    private void OnSessionChanged(object sender, EventArgs e)
    {
        // The areas text is refreshed before RaiseFilterChanged, so listeners see the new
        // SelectedAreas.
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            UpdateSelectedAreas();
            RaiseFilterChanged(this);
        });
    }

    private void PendingMonitorAreasTransactionOnStatusChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateIsUpdating);
    }

    private void UpdateIsUpdating()
    {
        // A missing transaction counts as not updating.
        IsUpdating = _pendingMonitorAreasTransaction?.IsInProgress ?? false;
    }

    private void UpdateSelectedAreas()
    {
        SelectedAreas = _currentSession.Session.GetMonitorAreas(_codedValueSource, true);
    }

    private void OpenMonitorAreas()
    {
        _uiContext.DialogService.Show<Dialogs.CadMonitorAreasViewModel>();
    }

    public override void Destroy()
    {
        base.Destroy();

        // Both handlers are detached here, with the same null check as in the constructor, so the
        // session and transaction no longer call into this instance after Destroy.
        _currentSession.SessionChanged -= OnSessionChanged;

        if (_pendingMonitorAreasTransaction is not null)
        {
            _pendingMonitorAreasTransaction.StatusChanged -= PendingMonitorAreasTransactionOnStatusChanged;
        }
    }
}
