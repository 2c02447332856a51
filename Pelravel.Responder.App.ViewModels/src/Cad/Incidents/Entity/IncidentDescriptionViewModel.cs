/*
 * Supplies display text that sums up an incident: its location text, and its nature joined with
 * any modifying circumstance. Both values are worked out from the held incident on every read.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Entity
{
    public class IncidentDescriptionViewModel : BaseViewModel
    {
        private ICadIncident _incident;

        public IncidentDescriptionViewModel(ICadIncident model)
        {
            _incident = model;
        }

        public string Address
        {
            get
            {
                return _incident.Location?.DisplayText;
            }
        }

        /// <summary>
        /// A missing nature or modifying circumstance yields null for that part through
        /// null-conditional access.
        /// </summary>
        public string NatureAndModCircs => TextUtil.ConcatenateWithSeparator(" | ",
            _incident.Nature?.Nature?.DisplayStringPreferDisplayValue(),
            _incident.Nature?.ModifyingCircumstance?.ToDisplayString());
    }
}
