/*
 * Shows the address of the current CAD incident in the status bar and lets the user open that
 * incident's expanded view by clicking or by shortcut. Activate registers the shortcut and
 * subscribes to incident and session-state changes, and Deactivate undoes both, so the two calls
 * must be paired. Each change is dispatched to the UI thread, where UpdateDisplay shows the
 * address only while in session with an incident. The address text and IsEnabled together decide
 * whether the navigate command can run.
 */
using System;
using Pelravel.Responder.Cad.Services.Services;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using static Pelravel.Responder.Cad.ViewModels.Properties.Resources;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using static Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.ViewModels.StatusBarItems
{
    /// <summary>
    /// Displays assigned incident address in status bar
    /// </summary>
    public class CadIncidentAddressStatusBarViewModel : StatusBarItemViewModel
    {
        private readonly ICadService _cadService;
        private readonly IUiContext _uiContext;
        private readonly IFeatureShortcutService _featureShortcutService;

        /// <summary>
        /// Created on first access of NavigateToIncidentCommand; it stays null until then.
        /// </summary>
        private ActionCommand _navigateToIncidentCommand = null;
        private string _addressText;
        private IPipelineMapIconDefinition _iconDefinition;

        /// <summary>
        /// Constructor
        /// </summary>
        public CadIncidentAddressStatusBarViewModel(ILogger<CadIncidentAddressStatusBarViewModel> logger, ICadService cadService, IUiContext uiContext, IFeatureShortcutService featureShortcutService) : 
            base(1, StatusBarPosition.Left, logger, true)
        {
            _cadService = cadService;
            _uiContext = uiContext;
            _featureShortcutService = featureShortcutService;
            // Fills the address once at construction so the item shows a value before Activate
            // subscribes to changes.
            UpdateDisplay();
        }
        
        /// <summary>
        /// Status Bar text to display
        /// </summary>
        public string AddressText
        {
            get => _addressText;
            private set
            {
                if (SetProperty(ref _addressText, value))
                {
                    // CanNavigateToIncident depends on the address text, so the command must
                    // re-query when the text changes between empty and non-empty.
                    NavigateToIncidentCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IPipelineMapIconDefinition IconDefinition
        {
            get => _iconDefinition;
            private set => SetProperty(ref _iconDefinition, value);
        }
        
        /// <summary>
        /// Address tooltip
        /// </summary>
        public string? Tooltip
        {
            // Combines the view-incident label with the current key binding for the
            // NavigateToIncident shortcut, so the text reflects whatever shortcut is configured
            // when it is read.
            get => string.Format(Infrastructure_BracketSubText, Cad_ViewAssignedIncident, _featureShortcutService.GetShortcut(Shortcut.NavigateToIncident));
        }

        /// <summary>
        /// Navigate command
        /// </summary>
        public ActionCommand NavigateToIncidentCommand
        {
            // Lazily builds the command once and reuses the same instance for later reads.
            get => _navigateToIncidentCommand ?? (_navigateToIncidentCommand =
                new ActionCommand(NavigateToIncident, CanNavigateToIncident));
        }

        public override void Activate()
        {
            base.Activate();
            
            // The shortcut goes through TryExecute, so it follows the same CanNavigateToIncident
            // rule as a click.
            _featureShortcutService.RegisterShortcutAction(Shortcut.NavigateToIncident, _ =>
            {
                NavigateToIncidentCommand.TryExecute();
            });
            
            _cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;
            _cadService.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;

            // Refreshes on activation because incident or session changes made while inactive
            // raised no events here.
            UpdateDisplay();
        }

        public override void Deactivate()
        {
            base.Deactivate();

            // Removes the shortcut and both handlers added in Activate, so a deactivated item no
            // longer reacts to CAD changes.
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.NavigateToIncident);
            
            _cadService.CurrentIncidentChanged -= CadServiceOnCurrentIncidentChanged;
            _cadService.CurrentSession.CadStateChanged -= CurrentSessionOnCadStateChanged;
        }

        private bool CanNavigateToIncident()
        {
            // The command can run only when an address is shown and the item is enabled.
            return !string.IsNullOrEmpty(_addressText) && IsEnabled;
        }

        /// <summary>
        /// Re-reads the current incident when it runs, and if it has become null in the meantime,
        /// nothing is navigated.
        /// </summary>
        private async void NavigateToIncident()
        {
            var incident = _cadService.CurrentIncident;
            if (incident is not null)
            {
                await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident, null, null);
            }
        }
        
        protected override void OnIsEnabledChanged()
        {
            // Uses null-conditional access because the command may not have been created yet; in
            // that case there is nothing to notify.
            _navigateToIncidentCommand?.RaiseCanExecuteChanged();
        }

        private void CurrentSessionOnCadStateChanged(object sender, CadState state)
        {
            // Events can arrive off the UI thread, so the display update is posted to the
            // dispatcher before bound properties change.
            _uiContext.DispatchService.InvokeAsync(UpdateDisplay);
        }

        private void CadServiceOnCurrentIncidentChanged(object sender, EntityChangeArgs<ICadIncident> e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateDisplay);
        }

        private void UpdateDisplay()
        {
            try
            {
                var cadState = _cadService.CurrentSession.CadState;
                var incident = _cadService.CurrentIncident;

                // Both conditions are required: an incident without an active session, or a
                // session without an incident, clears the address.
                if (cadState == CadState.InSession && incident is not null)
                {
                    AddressText = incident.MakeLongSummary();
                    IconDefinition = incident.Icon.ToMapIconDefinition();
                }
                else
                {
                    // A null address makes CanNavigateToIncident false, which disables navigation.
                    // IconDefinition keeps its previous value.
                    AddressText = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading CAD state or building the summary is logged, and the
                // previous display values are left unchanged.
                _logger.LogError(ex, "Error setting address text in status bar");
            }
        }
    }
}
