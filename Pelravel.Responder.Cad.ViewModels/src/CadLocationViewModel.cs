/*
 * Shows an incident's address details on a tab titled from the address resource. On each incident
 * change it copies the description, floor, building and cross street from the incident's address,
 * then derives HasLocationDetail from them before the base class handles the change.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.UserInterface;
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

        /// <summary>
        /// This address description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value); }
        }

        public string Floor
        {
            get { return _floor; }
            set { SetProperty(ref _floor, value); }
        }

        public string Building
        {
            get { return _building; }
            set { SetProperty(ref _building, value); }
        }

        public string CrossStreet
        {
            get { return _crossStreet; }
            set { SetProperty(ref _crossStreet, value); }
        }

        public bool HasLocationDetail
        {
            get { return _hasLocationDetail; }
            set { SetProperty(ref _hasLocationDetail, value); }
        }

        public CadLocationViewModel(ILogger<CadLocationViewModel> logger, IUiContext uiContext) : base(logger, uiContext, Resources.Cad_AddressTitle)
        {
        }

        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            // With no incident, location or address, the four fields and the flag keep their
            // previous values.
            var location = cadIncident?.Location?.Address;
            if (location != null)
            {
                Description = location.Description;
                Floor = location.Floor;
                Building = location.Building;
                CrossStreet = location.CrossStreet;
                SetHasLocationDetail();
            }

            // The base is called only after the address fields are set, so it sees the updated
            // values.
            base.OnCadIncidentChanged(cadIncident);
        }

        public override bool HasCount => false;

        /// <summary>
        /// Empty text because the tab's content is always shown rather than replaced by a
        /// placeholder.
        /// </summary>
        public override string NoContentText => string.Empty; // The information on this tab is always visible

        private void SetHasLocationDetail()
        {
            // True when any of the four fields is non-null; an empty string still counts, so a
            // Floor of "" with the rest null gives true.
            HasLocationDetail = Description != null || Floor != null || Building != null || CrossStreet != null;
        }
    }
}
