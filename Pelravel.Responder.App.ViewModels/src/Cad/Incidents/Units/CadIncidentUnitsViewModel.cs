/*
 * Selects an incident's currently assigned units, the open-incident counterpart of the historic
 * list.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Units
{
	public class CadIncidentUnitsViewModel : BaseCadIncidentUnitsViewModel
	{
		public CadIncidentUnitsViewModel(ILogger<CadIncidentUnitsViewModel> logger, IUiContext context) : base(logger, context)
		{
		}

		/// <summary>
		/// Needs an open incident where the historic list needs a closed one, so for the same
		/// inputs at most one of the two lists is visible; null permissions or incident hide both.
		/// </summary>
		public override bool IsVisible => Permissions?.CanShowFullDetails == false && _incident?.IsClosed == false;

		protected override IReadOnlyCollection<ICadIncidentUnit> GetUnitCollection(ICadIncidentUnits units)
		{
			return units.AssignedUnits;
		}
	}
}
