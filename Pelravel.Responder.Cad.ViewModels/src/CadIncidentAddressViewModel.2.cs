/*
 * Supplies an incident's address section: the full address text and a long summary, refreshed each
 * time the base class reports a new incident. The section reports no count and shows no
 * placeholder text when it is empty.
 */
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Cad.ViewModels
{
    public class CadIncidentAddressViewModel : CadIncidentBaseChild
    {
        #region Fields

        private string? _fullText;
        private string? _longSummary;

        #endregion Fields

        public CadIncidentAddressViewModel(ILogger<CadIncidentAddressViewModel> logger, IUiContext context) : base(logger, context, Resources.Cad_AddressTitle)
        {
        }

        public string? FullText
        {
            get => _fullText;
            private set => SetProperty(ref _fullText, value);
        }

        public string? LongSummary
        {
            get => _longSummary;
            private set => SetProperty(ref _longSummary, value);
        }

        public override bool HasCount => false;

        public override string NoContentText => string.Empty;


        protected override void OnCadIncidentChanged(Services.Models.Incident.ICadIncident cadIncident)
        {
            // Base handling runs first, then both texts are recomputed; FullText becomes null when
            // the incident has no location or address.
            base.OnCadIncidentChanged(cadIncident);
            FullText = cadIncident?.Location?.Address?.FullText;
            LongSummary = cadIncident.MakeLongSummary();
        }
    }
}
