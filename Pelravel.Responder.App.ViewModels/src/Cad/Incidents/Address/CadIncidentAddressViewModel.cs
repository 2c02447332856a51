/*
 * Shows the incident's location as one long text. Whenever the base child reports a changed
 * incident, the location's display text is copied into LongSummary, which raises its change notice
 * through SetProperty. The child never shows a count or any empty-state text.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Address;

public class CadIncidentAddressViewModel : CadIncidentBaseChild
{
	private string _longSummary;

	public CadIncidentAddressViewModel(ILogger<CadIncidentAddressViewModel> logger, IUiContext context)
		: base(logger, context, Resources.Cad_AddressTitle)
	{
	}

	public string LongSummary
	{
		get
		{
			return _longSummary;
		}
		private set
		{
			SetProperty(ref _longSummary, value, "LongSummary");
		}
	}

	public override bool HasCount => false;

	public override string NoContentText => string.Empty;

	protected override void OnCadIncidentChanged(ICadIncident cadIncident)
	{
		base.OnCadIncidentChanged(cadIncident);
		// Location may be null, and then LongSummary becomes null instead of keeping the previous
		// incident's text.
		LongSummary = cadIncident.Location?.DisplayText;
	}
}
