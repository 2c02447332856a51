/*
 * Pop-up for an incident newly assigned to this unit. The constructor turns off location display
 * and adds one non-selectable graphic to a new map layer. OnShown reads the incident and unit
 * parameters. When login is closed or the app is inactive, it posts a native notification and
 * marks the sound as already played. It hides the footer when other dialogs are open and hooks the
 * incident's ContentsChanged. The dispatch sound plays at most once per incident, and only after
 * an incident is set and the view is loaded, whichever happens second. Each contents change
 * refreshes the texts and the graphic and recentres the map. Navigate opens the expanded incident
 * view and always closes the pop-up, and OnClosed clears native notifications and releases the
 * incident hook and map context.
 */
using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Cad.ViewModels.Notification;

public class CadAssignedIncidentNotificationViewModel : BaseDialogViewModel, ITrackIsLoaded
{
    private readonly IUiContext _uiContext;
    private readonly IMapContext _mapContext;
    private readonly ILoginManager _loginManager;
    private readonly IApplicationActivityMonitor _activityMonitor;

    /// <summary>
    /// The incident whose ContentsChanged handler this view model holds; DestroyIncident removes
    /// it.
    /// </summary>
    private ICadIncident _incident;
    private string _callSign;
    private string _locationSummary;
    private string _nature;
    private string _modifyingCircumstances;
    private string _priority;
    private bool _showFooter;

    /// <summary>
    /// _hasPlayedSound and _isViewLoaded gate PlayNotificationSound: both the incident setup and
    /// the view load try to play, and only the call that finds all conditions met actually plays.
    /// </summary>
    private bool _hasPlayedSound;
    private bool _isViewLoaded;

    private ActionCommand _navigateCommand;
    private readonly IMapGraphic _graphic;

    public CadAssignedIncidentNotificationViewModel(ILogger<CadAssignedIncidentNotificationViewModel> logger,
        IUiContext uiContext, IMapContext mapContext,
        ILoginManager loginManager, IApplicationActivityMonitor activityMonitor)
        : base(logger)
    {
        _mapContext = mapContext;
        _loginManager = loginManager;
        _activityMonitor = activityMonitor;
        _uiContext = uiContext;

        //set up the map's graphic layer
        _mapContext.Controller.LocationDisplayController.IsEnabled = false;
        IMapGraphicsLayer layer = _mapContext.Controller.GraphicsLayerController.AddLayer("Assigned Incident");
        // This single graphic is reused; each details update moves it and changes its icon, not
        // adding new graphics.
        _graphic = layer.AddGraphic();
        _graphic.IsSelectable = false;
    }

    public IMapContext MapContext => _mapContext;

    public IMapGraphic Graphic => _graphic;

    public string LocationSummary
    {
        get => _locationSummary;
        private set => SetProperty(ref _locationSummary, value);
    }

    public string Nature
    {
        get => _nature;
        private set => SetProperty(ref _nature, value);
    }

    public string ModifyingCircumstances
    {
        get => _modifyingCircumstances;
        private set => SetProperty(ref _modifyingCircumstances, value);
    }

    public string CallSign
    {
        get => _callSign;
        private set => SetProperty(ref _callSign, value);
    }

    public string Priority
    {
        get => _priority;
        private set => SetProperty(ref _priority, value);
    }

    public bool ShowFooter
    {
        get => _showFooter;
        private set => SetProperty(ref _showFooter, value);
    }

    public ActionCommand NavigateCommand => _navigateCommand ??= new ActionCommand(Navigate);

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);

        // A null incident is allowed. Initialize then leaves the incident state as it was and only
        // sets CallSign.
        ICadIncident incident = p.Get<ICadIncident>("Incident");
        ICadUnit unit = p.Get<ICadUnit>("Unit");

        //When a notification comes in, the app is either closed or on the screen.  If the app is closed and not on the login page we play the sound from this VM.
        //If the app is already on the screen the platform has already handled playing the sound and we don't need to play it again (however if it isn't, the audio plays asynchronously so it isn't guaranteed that the sound will be heard if this VM plays the sound).
        bool playNativeSound = _loginManager.State == LoginState.Closed || !_activityMonitor.IsActive;

        //if a dialog is open, do not show footer because the middle parent path is needed for proper routing back to the dialog from this dialog
        ShowFooter = !_uiContext.DialogService.Region.OpenDialogs.Any();
        if (playNativeSound)
        {
            try
            {
                // A failure here is logged and not rethrown, so the pop-up still initializes.
                _uiContext.DisplayNativeIncidentAssignedNotification(incident, ShowFooter);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to show native notification for assigned incident {number}",
                    incident?.IncidentNumber);
            }
        }

        // When playNativeSound is true, the sound counts as already played and this view model
        // never plays its own.
        Initialize(incident, unit, playNativeSound);
    }

    private void DestroyIncident()
    {
        if (_incident != null)
        {
            _incident.ContentsChanged -= IncidentOnContentsChanged;
        }
    }

    private void Initialize(ICadIncident incident, ICadUnit unit, bool isNativePlayingSound)
    {   //NOTE: _hasPlayedSound is used to track the initial sound, whether it's from the native notification or from our own playback.
        // When the same incident is shown again, nothing is resubscribed and no sound is played;
        // only CallSign below is refreshed.
        if (!Equals(_incident, incident))
        {
            // The old incident's handler is removed before the new one is hooked, so at most one
            // incident updates this pop-up.
            DestroyIncident();
            if (incident != null)
            {
                _hasPlayedSound = isNativePlayingSound;
                _incident = incident;
                _incident.ContentsChanged += IncidentOnContentsChanged;
                UpdateIncidentDetails();
                // Plays now only if the view is already loaded; otherwise OnLoadedInView plays it
                // later.
                PlayNotificationSound();
            }
        }

        CallSign = unit?.CallSign;
    }

    public void OnLoadedInView()
    {
        _isViewLoaded = true;
        // Covers the case where the incident was set before the view loaded.
        PlayNotificationSound();
    }
    public void OnUnloadedInView()
    {
        _isViewLoaded = false;
    }

    private void PlayNotificationSound()
    {
        // For example, with no native sound, OnShown sets the incident while the view is unloaded
        // and nothing plays. OnLoadedInView then plays the sound and sets the flag, so a later
        // reload stays silent.
        if (!_hasPlayedSound && _incident != null && _isViewLoaded)
        {
            _uiContext.AudioService.Play(_uiContext.AudioService.BuildPackUri("IncidentDispatchNotification.wav"));
            _hasPlayedSound = true;
        }
    }

    private void IncidentOnContentsChanged(object sender, EventArgs e)
    {
        // ContentsChanged may arrive off the UI thread, so the refresh is queued to the
        // dispatcher.
        _uiContext.DispatchService.InvokeAsync(UpdateIncidentDetails);
    }

    private void UpdateIncidentDetails()
    {
        if (_incident != null)
        {
            Nature = _incident.Nature?.Nature?.ToDisplayString();
            ModifyingCircumstances = _incident.Nature?.ModifyingCircumstance?.ToDisplayString();
            LocationSummary = _incident.Location?.DisplayText;
            Priority = _incident.Priority.Value;
            // Null when the incident has no address location, and then the map is not moved.
            _graphic.Location = _incident.Location?.Address?.Location;
            // The icon definition is built at size 56 and is null when the incident has no icon.
            _graphic.IconDefinition = _incident.Icon?.ToMapIconDefinition(56);

            if (_graphic.Location.HasValue)
            {
                // Recentres on the incident at a scale of 8000 on every details update, so the map
                // follows a changed address.
                _mapContext?.Controller.ViewpointController.SetMapCenterAndScale(_graphic.Location.Value, 8000);
            }
        }
    }

    /// <summary>
    /// Runs from the command as async void. The finally block always closes the pop-up, whether the
    /// incident is null, navigation succeeds, or navigation throws.
    /// </summary>
    private async void Navigate()
    {
        try
        {
            if (_incident != null)
            {
                await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(_incident, expandedIncidentAction: CadExpandedIncidentActions.ShowSummary);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to navigate to incident {number}", _incident?.IncidentNumber);
        }
        finally
        {
            Close();
        }
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Clears the native notification posted in OnShown along with any other native CAD
        // notifications.
        _uiContext.ClearNativeCadNotifications();
        DestroyIncident();
        // The map context is destroyed with the pop-up, together with the layer and graphic added
        // in the constructor.
        _mapContext?.Destroy();
    }
}
