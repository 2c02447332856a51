/*
 * Shows the address details of a CAD incident by copying description, floor, building and cross
 * street from the incident's location address whenever the incident changes, and sets a flag
 * telling whether any of those values is present. Each property stores its value through
 * SetProperty, and the base class's handling of the change runs after the copy.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadLocationViewModel : CadIncidentBaseChild
    {
        private string _description;
        private string _floor;
        private string _building;
        private string _crossStreet;
        private bool _hasLocationDetail;
        
        public string Description
        {
            get => _description;
            set => SetProperty(ref _description, value);
        }                                

        public string Floor
        {
            get => _floor;
            set => SetProperty(ref _floor, value);
        }                                

        public string Building
        {
            get => _building;
            set => SetProperty(ref _building, value);
        }                                

        public string CrossStreet
        {
            get => _crossStreet;
            set => SetProperty(ref _crossStreet, value);
        }

        public bool HasLocationDetail
        {
            get => _hasLocationDetail;
            set => SetProperty(ref _hasLocationDetail, value);
        }
        
        public CadLocationViewModel(ILogger<CadLocationViewModel> logger, IUiContext uiContext) : base(logger, uiContext, Resources.Cad_AddressTitle)
        {
        }

        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            // If the incident, its location or its address is null, the pattern fails and the four
            // fields keep their previous values instead of being cleared.
            if (cadIncident?.Location?.Address is ICadIncidentLocationAddress address)
            {
                Description = address.Description;
                Floor = address.Floor;
                Building = address.Building;
                CrossStreet = address.CrossStreet;
                // Called after all four assignments so the flag reflects the new values.
                SetHasLocationDetail();
            }
            base.OnCadIncidentChanged(cadIncident);
        }

        public override bool HasCount => false;

        public override string NoContentText => string.Empty;

        private void SetHasLocationDetail()
        {
            // Only null counts as missing, so an address whose Floor is "" still sets the flag to
            // true.
            HasLocationDetail = Description != null || Floor != null || Building != null || CrossStreet != null;
        }
    }
}
