/*
 * Shows the address and icon of the current incident in the status bar while the CAD session is in
 * the InIncident state. It offers a command and keyboard shortcut that open that incident's
 * expanded view at its summary. The shortcut and the incident and session-state subscriptions
 * exist only between Activate and Deactivate, and both events feed UpdateDisplay through the UI
 * dispatcher. Changes to AddressText and IsEnabled re-evaluate the command, which can run only
 * while an address is shown and the item is enabled.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Notification;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Cad.StatusBarItems;

public class CadIncidentAddressStatusBarViewModel : StatusBarItemViewModel
{
    private readonly ICadService _cadService;

    private readonly IFeatureShortcutService _featureShortcutService;
    private ActionCommandBase? _navigateToIncidentCommand;
    private string? _addressText;
    private IPipelineMapIconDefinition? _iconDefinition;

    public CadIncidentAddressStatusBarViewModel(
        ILogger<CadIncidentAddressStatusBarViewModel> logger,
        ICadService cadService,
        IUiContext uiContext,
        IFeatureShortcutService featureShortcutService,
        CadUnreadUpdatesViewModel cadUnreadUpdatesViewModel
        ) : base(1, StatusBarPosition.Left, logger, uiContext, true)
    {
        _cadService = cadService;
        UnreadIncidentUpdates = cadUnreadUpdatesViewModel;
       _featureShortcutService = featureShortcutService;

        // Runs once at construction, so the item has a value before Activate subscribes to
        // changes.
        UpdateDisplay();
    }

    public CadUnreadUpdatesViewModel UnreadIncidentUpdates { get; }

    public string? AddressText
    {
        get => _addressText;
        private set
        {
            if (SetProperty(ref _addressText, value))
            {
                // CanNavigateToIncident depends on the address, so the command is re-queried
                // whenever the text actually changes.
                _navigateToIncidentCommand?.RaiseCanExecuteChanged();
            }
        }
    }

    public IPipelineMapIconDefinition? IconDefinition
    {
        get => _iconDefinition;
        private set => SetProperty(ref _iconDefinition, value);
    }

    /// <summary>
    /// Built on each read from a format resource, the view-incident text and the currently bound
    /// shortcut; no change notification is raised for it.
    /// </summary>
    public string Tooltip => string.Format(Infrastructure.ViewModels.Properties.Resources.Infrastructure_BracketSubText, Resources.Cad_ViewAssignedIncident, _featureShortcutService.GetShortcut(Shortcut.CadCurrentIncident));

    public ICommand NavigateToIncidentCommand
    {
        get
        {
            // Created once and cached, with CanNavigateToIncident as its can-execute check and the
            // current incident as an extra scope.
            return _navigateToIncidentCommand ??= CreateCommand(
                    UserAction.CadNavigateToIncidentStatusBar,
                    NavigateToIncident,
                    CanNavigateToIncident)
                .WithAdditionalScopes(s => s.Incident(_cadService.CurrentIncident));
        }
    }

    public override void Activate()
    {
        base.Activate();

        // Routes the shortcut through the command instead of calling NavigateToIncident directly.
        _featureShortcutService.RegisterShortcutAction(Shortcut.CadCurrentIncident, _ =>
        {
            NavigateToIncidentCommand.TryExecute();
        });

        _cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;
        _cadService.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;

        // Refreshes on every activation, because changes made while the item was inactive were not
        // observed.
        UpdateDisplay();
    }

    public override void Deactivate()
    {
        base.Deactivate();

        _featureShortcutService.UnRegisterShortcutAction(Shortcut.CadCurrentIncident);

        _cadService.CurrentIncidentChanged -= CadServiceOnCurrentIncidentChanged;
        _cadService.CurrentSession.CadStateChanged -= CurrentSessionOnCadStateChanged;
    }

    private bool CanNavigateToIncident()
    {
        return !string.IsNullOrEmpty(_addressText) && IsEnabled;
    }

    private async void NavigateToIncident()
    {
        // Reads the incident when the command runs; if there is none by then, nothing happens.
        var incident = _cadService.CurrentIncident;
        if (incident is not null)
        {
            await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident,
                navigationActions: CadIncidentNavigationActions.ShowSummary);
        }
    }

    protected override void OnIsEnabledChanged()
    {
        _navigateToIncidentCommand?.RaiseCanExecuteChanged();
    }

    private void CurrentSessionOnCadStateChanged(object? sender, CadState state)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateDisplay);
    }

    private void CadServiceOnCurrentIncidentChanged(object? sender, Pelravel.Responder.App.Services.Cad.Services.EntityChangeArgs<ICadIncident> e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateDisplay);
    }

    private void UpdateDisplay()
    {
        try
        {
            var currentState = _cadService.CurrentSession.CadState;
            var currentIncident = _cadService.CurrentIncident;
            // Example: in the BookedOn state with an incident, the address is its location text,
            // or null when it has no location; in any other state, or with no incident, the
            // address is cleared, which disables the command.
            if (currentState == CadState.BookedOn && currentIncident is not null)
            {
                AddressText = currentIncident.Location?.DisplayText;
                IconDefinition = currentIncident.Icon.ToMapIconDefinition(56d);
            }
            else
            {
                AddressText = null;
            }
        }
        catch (Exception ex)
        {
            // Failures are logged, and the display keeps whatever values were already set.
            _logger.LogError(ex, "Error setting address text in status bar");
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        // The injected unread-updates view model is destroyed together with this item.
        UnreadIncidentUpdates.Destroy();
    }
}
