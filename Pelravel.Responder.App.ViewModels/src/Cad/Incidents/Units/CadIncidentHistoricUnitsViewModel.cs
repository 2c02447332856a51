/*
 * Selects an incident's historic units for the shared units view, shown only when full details are
 * not permitted and the incident is closed.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Units
{
	public class CadIncidentHistoricUnitsViewModel : BaseCadIncidentUnitsViewModel
	{
		public CadIncidentHistoricUnitsViewModel(ILogger<CadIncidentUnitsViewModel> logger, IUiContext context) : base(logger, context)
		{
		}

		/// <summary>
		/// Both values must be known: a null Permissions or incident hides the list, as does
		/// CanShowFullDetails being true.
		/// </summary>
		public override bool IsVisible => Permissions?.CanShowFullDetails == false && _incident?.IsClosed == true;

		protected override IReadOnlyCollection<ICadIncidentUnit> GetUnitCollection(ICadIncidentUnits units)
		{
			return units.HistoricUnits;
		}
	}
}
