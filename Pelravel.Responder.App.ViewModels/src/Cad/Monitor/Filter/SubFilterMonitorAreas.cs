/*
 * Shows the session's monitored areas as text, offers a command that opens the dialog for choosing
 * them, and sets an IsUpdating flag while a pending area change is in progress. Session and
 * transaction events arrive from outside and are dispatched to the UI context before any property
 * changes. The filter never counts as modified and its reset does nothing, so it never enables the
 * panel's reset command. Destroy detaches both event handlers.
 */
using Microsoft.Extensions.Logging;
using System.Windows.Input;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

public class SubFilterMonitorAreas : BaseCadMonitorFilter, ICadMonitorSubFilter
{
    private readonly ICadCurrentSession _currentSession;
    private readonly ICadCodedValueSource _codedValueSource;
    private ActionCommandBase? _openMonitorAreasCommand;
    private readonly IPendingMonitorAreasTransaction? _pendingMonitorAreasTransaction;
    private string? _selectedAreas;
    private bool _isUpdating;

    public SubFilterMonitorAreas(
        ILogger<SubFilterMonitorAreas> logger,
        IUiContext uiContext,
        ICadService cadService,
        ICadCodedValueSource codedValueSource) : base(
        logger, uiContext)
    {
        _codedValueSource = codedValueSource;
        _currentSession = cadService.CurrentSession;
        _currentSession.SessionChanged += OnSessionChanged;
        // The transaction is captured once here, and IsUpdating follows only this instance.
        _pendingMonitorAreasTransaction = _currentSession.PendingMonitorAreasTransaction;

        if (_pendingMonitorAreasTransaction != null)
        {
            _pendingMonitorAreasTransaction.StatusChanged += PendingMonitorAreasTransactionOnStatusChanged;
        }

        // Both values are set immediately so the bindings start with the current state before any
        // event arrives.
        UpdateSelectedAreas();
        UpdateIsUpdating();
    }

    public ICommand OpenMonitorAreasCommand => _openMonitorAreasCommand ??= CreateCommand(UserAction.FilterOpenMonitorAreas, OpenMonitorAreas);
    
    

    public string? SelectedAreas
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

    /// <summary>
    /// This filter implements neither filter interface, so the raised event carries both flags
    /// false.
    /// </summary>
    private void OnSessionChanged(object? sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(() =>
        {
            UpdateSelectedAreas();
            RaiseFilterChanged(this);
        });
    }

    private void PendingMonitorAreasTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateIsUpdating);
    }

    private void UpdateIsUpdating()
    {
        // Without a pending transaction the flag stays false.
        IsUpdating = _pendingMonitorAreasTransaction?.IsInProgress ?? false;
    }

    private void UpdateSelectedAreas()
    {
        SelectedAreas = _currentSession.Session.GetMonitorAreas(_codedValueSource, true);
    }

    private void OpenMonitorAreas()
    {
        CadNavigationExtensions.ShowMonitorAreasDialog(_uiContext);
    }

    public override void Destroy()
    {
        base.Destroy();

        // Unsubscribing stops later session and transaction events from updating a destroyed
        // filter.
        _currentSession.SessionChanged -= OnSessionChanged;
        
        if (_pendingMonitorAreasTransaction != null)
        {
            _pendingMonitorAreasTransaction.StatusChanged -= PendingMonitorAreasTransactionOnStatusChanged;
        }
    }
}
