using System;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.ViewModels.Notification
{
    /*
     * Dev note: Destruction of this class should be handled by the dialog service that opens it.
     * The dialog service should take care of calling Destroy() on view models it is responsible for opening.
     */

    /// <summary>
    /// View model for assigned incident notification.
    /// </summary>
    public class CadAssignedIncidentNotificationViewModel : BaseDialogViewModel, ITrackIsLoaded
    {
        private readonly IUiContext _uiContext;
        private readonly IMapContext _mapContext;
        private ICadIncident _incident;
        private string _callSign;
        private string _locationSummary;
        private string _nature;
        private string _modifyingCircumstances;
        private string _priority;
        private bool _showFooter;
        private bool _hasPlayedSound;
        private bool _isViewLoaded;
        private ActionCommand _navigateCommand;
        private readonly IMapGraphic _graphic;

        /// <summary>
        /// Initializes a new instance of the <see cref="CadAssignedIncidentNotificationViewModel" /> class.
        /// </summary>
        /// <param name="logger">Instance of an <see cref="ILogger{CadAssignedIncidentNotificationViewModel}" />.</param>
        /// <param name="uiContext">An instance of the UI context.</param>
        /// <param name="mapContext">An instance of the map context.</param>
        public CadAssignedIncidentNotificationViewModel(ILogger<CadAssignedIncidentNotificationViewModel> logger, IUiContext uiContext, IMapContext mapContext)
            : base(logger)
        {
            _mapContext = mapContext;
            _uiContext = uiContext;
            _mapContext.Controller.LocationDisplayController.IsEnabled = false;
            var layer = _mapContext.Controller.GraphicsLayerController.AddLayer("Assigned Incident");
            _graphic = layer.AddGraphic();
            _graphic.IsSelectable = false;
        }

        /// <summary>
        /// The map context instance.
        /// </summary>
        public IMapContext MapContext => _mapContext;

        /// <summary>
        /// The map graphic for the location of the incident.
        /// </summary>
        public IMapGraphic Graphic => _graphic;

        /// <summary>
        /// Gets the incident location details.
        /// </summary>
        public string LocationSummary 
        { 
            get => _locationSummary;
            private set => SetProperty(ref _locationSummary, value); 
        }

        /// <summary>
        /// Gets the nature.
        /// </summary>
        public string Nature 
        { 
            get => _nature;
            private set => SetProperty(ref _nature, value); 
        }

        /// <summary>
        /// Gets the modifying circumstances.
        /// </summary>
        public string ModifyingCircumstances 
        { 
            get => _modifyingCircumstances;
            private set => SetProperty(ref _modifyingCircumstances, value); 
        }

        /// <summary>
        ///     Gets the call sign associated with the incident.
        /// </summary>
        public string CallSign 
        { 
            get => _callSign;
            private set => SetProperty(ref _callSign, value); 
        }

        /// <summary>
        ///     Gets the incident priority.
        /// </summary>
        public string Priority 
        { 
            get => _priority;
            private set => SetProperty(ref _priority, value); 
        }

        /// <summary>
        ///     Gets the show footer.
        /// </summary>
        public bool ShowFooter 
        { 
            get => _showFooter;
            private set => SetProperty(ref _showFooter, value); 
        }

        /// <summary>
        ///     Gets the command that navigates to the incident.
        /// </summary>
        /// <value>
        ///     The navigate command.
        /// </value>
        public ActionCommand NavigateCommand => _navigateCommand ?? (_navigateCommand = new ActionCommand(Navigate));

        /// <inheritdoc />
        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);
            var incident = p.Get<ICadIncident>("Incident");
            var unit = p.Get<ICadUnit>("Unit");
            ShowFooter = _uiContext.DialogService.Region.OpenDialogs.All(x => Equals(this, x));
            Initialize(incident, unit);
        }

        private void DestroyIncident()
        {
            if (_incident != null)
            {
                _incident.ContentsChanged -= IncidentOnContentsChanged;
            }
        }

        /// <param name="incident">Incident</param>
        /// <param name="unit">Unit</param>
        private void Initialize(ICadIncident incident, ICadUnit unit)
        {
            if (!Equals(_incident, incident))
            {
                DestroyIncident();
                if (incident != null)
                {
                    // Must be in the IF block otherwise we'll play sound on not new incidents
                    _hasPlayedSound = false;

                    _incident = incident;
                    _incident.ContentsChanged += IncidentOnContentsChanged;
                    UpdateIncidentDetails();
                    PlayNotificationSound();
                }
            }

            CallSign = unit?.CallSign;
        }
        
        /// <inheritdoc />
        public void OnLoadedInView()
        {
            _isViewLoaded = true;
            PlayNotificationSound();
        }

        /// <inheritdoc />
        public void OnUnloadedInView()
        {
            _isViewLoaded = false;
        }

        private void PlayNotificationSound()
        {
            if (!_hasPlayedSound && _incident != null && _isViewLoaded)
            {
                _uiContext.AudioService.Play(_uiContext.AudioService.BuildPackUri("IncidentDispatchNotification.wav"));
                _hasPlayedSound = true;
            }
        }        

        private void IncidentOnContentsChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateIncidentDetails);
        }

        private void UpdateIncidentDetails()
        {
            if (_incident != null)
            {
                Nature = _incident.Nature?.Nature?.ToDisplayString();
                ModifyingCircumstances = _incident.Nature?.ModifyingCircumstance?.ToDisplayString();
                LocationSummary = _incident.Location?.Address?.FullText;
                Priority = _incident.Priority.Value;

                _graphic.Location = _incident.Location?.Address?.Location;
                _graphic.IconDefinition = _incident.Icon?.ToMapIconDefinition();

                if (_graphic.Location != null)
                {
                    _mapContext?.Controller.ViewpointController.SetMapCenterAndScale(_graphic.Location.Value, 8000);
                }
            }
        }

        private async void Navigate()
        {
            try
            {
                if (_incident != null)
                {
                    await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(_incident);
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to navigate to incident {number}", _incident?.IncidentNumber);
            }
            finally
            {
                Close();
            }
        }

        /// <inheritdoc />
        public override void OnClosed()
        {
            base.OnClosed();
            DestroyIncident();
            _mapContext?.Destroy();
        }
    }
}
