/*
 * Shows the incident location's display text as a single summary string and updates it whenever
 * the incident changes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentAddressViewModel : CadIncidentBaseChild
    {
        private string _longSummary;

        public CadIncidentAddressViewModel(ILogger<CadIncidentAddressViewModel> logger, IUiContext context) :
            base(logger, context, Resources.Cad_AddressTitle)
        {
        }

        public string LongSummary
        {
            get => _longSummary;
            private set => SetProperty(ref _longSummary, value);
        }

        public override bool HasCount => false;
        public override string NoContentText => string.Empty;

        protected override void OnCadIncidentChanged(ICadIncident cadIncident)
        {
            base.OnCadIncidentChanged(cadIncident);
            // Runs after the base update of loading and state; a missing location leaves
            // LongSummary null.
            LongSummary = cadIncident.Location?.DisplayText;
        }
    }
}
