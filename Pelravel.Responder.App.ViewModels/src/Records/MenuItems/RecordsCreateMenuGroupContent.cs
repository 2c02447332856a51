/*
 * Shows or hides the records-creation menu group depending on whether the CAD availability service
 * reports a current incident with details. The constructor subscribes to the availability-changed
 * event and sets the first value. Each event re-reads HasCurrentIncidentWithDetails on the UI
 * dispatcher. Destroy removes the subscription, so it must be called once the menu is discarded.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;


namespace Pelravel.Responder.App.ViewModels.Records.MenuItems
{
    public class RecordsCreateMenuGroupContent: BaseLoggingViewModel, IDestructible
    {
        private readonly ICadAvailabilityService _cadAvailabilityService;

        private bool _useCurrentIncidentData;

        public RecordsCreateMenuGroupContent(ILogger<RecordsCreateMenuGroupContent> logger,
            IUiContext uiContext, ICadAvailabilityService cadAvailabilityService) : base(logger, uiContext)
        {

            _useCurrentIncidentData = true;

            _cadAvailabilityService = cadAvailabilityService;

            _cadAvailabilityService.CurrentIncidentAvailabilityChanged += CurrentIncidentAvailabilityChanged;

            // Sets IsVisible right away, because the event only reports later changes.
            UpdateVisibility();

        }

        public bool UseCurrentIncidentData
        {
            get => _useCurrentIncidentData;
            set => SetProperty(ref _useCurrentIncidentData, value);
        }

        private bool _isVisible;

        public bool IsVisible
        {
            get => _isVisible;
            private set => SetProperty(ref _isVisible, value);
        }

        private void CurrentIncidentAvailabilityChanged(object sender, EventArgs e)
        {
            // Sends the update through the UI dispatcher, so IsVisible and its change notification
            // are set there whichever thread raised the event. The returned task is not awaited.
            _uiContext.DispatchService.InvokeAsync(UpdateVisibility);
        }

        private void UpdateVisibility()
        {
            IsVisible = _cadAvailabilityService.HasCurrentIncidentWithDetails;
        }

        public void Destroy()
        {
            // Without this, the service's event keeps a reference to this instance and keeps
            // updating it after it is discarded.
            _cadAvailabilityService.CurrentIncidentAvailabilityChanged -= CurrentIncidentAvailabilityChanged;
        }


    }
}
