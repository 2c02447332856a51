/*
 * Shows one incident's details in a side panel by wrapping a shared details view model. Initialize
 * hands the incident and its navigation context to the details and listens for its navigation
 * requests, which it forwards to the navigation service as the incident's expanded view. Opening
 * and closing the panel subscribe and unsubscribe this object with the details, which builds its
 * sub-panels only while at least one subscriber is present. Destroy detaches the handler and
 * unselects the incident.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

using System.Windows.Input;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

public class CadIncidentDetailsFlyoutViewModel :
		BaseLoggingViewModel,
		IParameterizedViewModel<CadIncidentViewModel>,
		ITabDetail
{
	public CadIncidentDetailsFlyoutViewModel(
		ILogger<CadIncidentDetailsFlyoutViewModel> logger,
		IUiContext uiContext,
		CadIncidentDetailsViewModel details)
			: base(logger, uiContext)
	{
		this.Details = details;
	}

	public bool IsMapItem => true;

	public CadIncidentViewModel? CadIncidentViewModel { get; private set; }

	public CadIncidentDetailsViewModel Details { get; }

	/// <summary>
	/// Built once on first read; the scope lambda reads the incident field, so it reflects whatever
	/// Initialize last stored.
	/// </summary>
	public ICommand CloseDetailsCommand => this.closeDetailsCommand ??= this.CreateCommand( UserAction.ClosedTab, this.CloseDetails)
			.WithAdditionalScopes(s => s.Incident(this.incident));

	public void Initialize( CadIncidentViewModel incident)
	{
		this.CadIncidentViewModel = incident;
		this.incident = incident.Incident;
		// The details compare incidents, so passing the same incident again keeps its existing
		// sub-panels.
		this.Details.Initialize( this.incident, incident.NavigationContext);
		this.Details.IncidentNavigationRequested -= this.DetailsOnIncidentNavigationRequested;
		this.Details.IncidentNavigationRequested += this.DetailsOnIncidentNavigationRequested;
	}

	public void CloseDetails()
	{
		this.CadIncidentViewModel?.UnSelect();
	}

	public void OnDetailsOpened()
	{
		// The flyout itself is the subscriber key, so a second open without a close is ignored by
		// the details' duplicate check.
		this.Details?.Subscribe(this);
	}

	public void OnDetailsClosed()
	{
		this.Details?.UnSubscribe(this);
	}

	private void DetailsOnIncidentNavigationRequested(object? sender, CadIncidentNavigationActions navigationAction)
	{
		// Passes the tab action from the details through unchanged, unlike NavigateDetails in the
		// details, which always asks for the summary.
		this._uiContext.NavigationService.NavigateIncidentExpandedViewAsync( this.incident, null, navigationAction );
	}

	public void Destroy()
	{
		this.Details.IncidentNavigationRequested -= this.DetailsOnIncidentNavigationRequested;
		this.CloseDetails();
	}

	private ActionCommandBase? closeDetailsCommand;
	private ICadIncident? incident;
}
