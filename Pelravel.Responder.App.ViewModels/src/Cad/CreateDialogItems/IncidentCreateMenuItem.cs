/*
 * Offers incident creation in the create menu, visible only while the creation service allows it.
 * The item subscribes to the service's StateChanged event in its constructor and unsubscribes only
 * in Destroy.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;

namespace Pelravel.Responder.App.ViewModels.Cad.CreateDialogItems;

public class IncidentCreateMenuItem : CreateMenuItem
{
	private readonly ICadIncidentCreationService _incidentCreationService;

	public override bool IsVisible => _incidentCreationService.CanCreateIncident;

	public override CreateMenuItemGroup Group => new CreateMenuItemGroup("IconPriorityDiagnostic", Resources.Cad_CAD);

	public IncidentCreateMenuItem(ILogger<IncidentCreateMenuItem> logger, IUiContext uiContext, ICadIncidentCreationService incidentCreationService)
		: base(logger, Resources.Cad_CreateIncident, 0, uiContext)
	{
		_incidentCreationService = incidentCreationService;
		_incidentCreationService.StateChanged += IncidentCreationServiceOnStateChanged;
	}

	private void IncidentCreationServiceOnStateChanged(object sender, EventArgs e)
	{
		// The visibility notice is posted through the dispatcher instead of being raised on the
		// event's own thread.
		base.UiContext.DispatchService.InvokeAsync(delegate
		{
			RaisePropertyChanged("IsVisible");
		});
	}

	public override void Create()
	{
		// Checked again here because the service's state can change between showing the menu and
		// the click.
		if (_incidentCreationService.CanCreateIncident)
		{
			base.UiContext.ShowCreateIncident();
		}
	}

	public override void Destroy()
	{
		base.Destroy();
		_incidentCreationService.StateChanged -= IncidentCreationServiceOnStateChanged;
	}
}
