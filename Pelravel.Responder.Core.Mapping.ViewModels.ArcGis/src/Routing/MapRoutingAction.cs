/*
 * Exposes a start-navigation command whose visibility and enabled state depend on a request
 * function supplied by the caller, an optional extra predicate and the availability of the
 * location service. Callers install the goal with SetRequest. Executing the command evaluates the
 * request and hands a non-null result to the parent controller's routing controller. Location
 * status changes from the service are passed through the UI context's dispatcher so that IsVisible
 * and CanExecute notifications are raised again. Destroy detaches from the service and clears the
 * request.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;

/// <summary>
/// The map routing action
/// </summary>
public class MapRoutingAction : BaseChildController, IMapRoutingAction
{
    private readonly ILogger<MapRoutingAction> _logger;

    private readonly IUiContext _uiContext;

    private readonly IMapLocationService _locationService;
    /// <summary>
    /// Created on the first read of Command and reused afterwards, so RaiseCanExecuteChanged
    /// targets the same instance the UI bound to.
    /// </summary>
    private ActionCommand? _command;
    /// <summary>
    /// Null means there is no navigation goal, so IsVisible is false and the command cannot run.
    /// </summary>
    private Func<NavigationRequest?>? _request;
    /// <summary>
    /// Optional extra gate; when it is null, it counts as passing.
    /// </summary>
    private Func<bool>? _canExecute;

    /// <summary>
    /// Constructor
    /// </summary>
    public MapRoutingAction
    (
        ILogger<MapRoutingAction> logger,
        IUiContext uiContext,
        IMapLocationService locationService
    ) : base(logger, uiContext)
    {
        _logger = logger;
        _uiContext = uiContext;
        _locationService = locationService;

        // Removed again in Destroy; until then, every location status change re-evaluates the
        // command.
        _locationService.StatusUpdated += OnStatusChanged;
    }

    /// <inheritdoc />
    public bool IsVisible => _request != null;

    /// <summary>
    /// Command to execute
    /// </summary>
    public ActionCommand Command => _command ??= new ActionCommand(ExecuteCommand, CanExecuteCommand);

    private bool CanExecuteCommand()
    {
        // All three conditions must hold. For example, with a request set and location available
        // but a predicate returning false, the command is disabled.
        return IsVisible && _locationService.IsAvailable && (_canExecute?.Invoke() ?? true);
    }

    /// <summary>
    /// Executes the start route command
    /// </summary>
    public void ExecuteCommand()
    {
        if (CanExecuteCommand())
        {
            // The request is evaluated only at execution, so it reflects the goal at that moment;
            // a null result starts no route and falls through to the warning.
            var value = _request?.Invoke();
            if (value != null)
            {
                Controller.RoutingController.StartRoute(value);
                return;
            }

            _logger.LogWarning("Mapping: Navigation request failed");
        }
    }

    /// <summary>
    /// Sets the navigation goal
    /// </summary>
    /// <param name="requestFunc"></param>
    public void SetRequest(Func<NavigationRequest?>? requestFunc)
    {
        _request = requestFunc;
        // Clearing the predicate stops one installed by the two-argument overload from still
        // gating the new request.
        _canExecute = null;
        RaiseChanges();
    }

    /// <summary>
    /// Sets the navigation goal and the test that the command must also pass
    /// </summary>
    /// <param name="requestFunc"></param>
    /// <param name="canExecuteFunc"></param>
    public void SetRequest(Func<NavigationRequest?>? requestFunc, Func<bool> canExecuteFunc)
    {
        _request = requestFunc;
        _canExecute = canExecuteFunc;
        RaiseChanges();
    }

    private void OnStatusChanged(object? sender, EventArgs e)
    {
        // RaiseChanges is dispatched through the UI context instead of running directly inside the
        // service's event handler.
        _uiContext.DispatchService.InvokeAsync(RaiseChanges);
    }

    private void RaiseChanges()
    {
        RaisePropertyChanged(nameof(IsVisible));
        Command.RaiseCanExecuteChanged();
    }

    /// <inheritdoc />
    public override void Destroy()
    {
        base.Destroy();
        _locationService.StatusUpdated -= OnStatusChanged;
        // Clearing the request after unsubscribing also raises a final IsVisible change, which is
        // now false.
        SetRequest(null);
    }
}
