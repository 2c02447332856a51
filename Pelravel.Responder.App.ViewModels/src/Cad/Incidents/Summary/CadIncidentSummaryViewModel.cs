/*
 * The overview tab of an incident's detail screen, holding a shared details view model instead of
 * a list of items. Initialize must be called with the incident and its details: it passes the
 * incident to the base, stores the details and subscribes this tab to them, and Destroy
 * unsubscribes it. The tab always reports itself as populated, forces the full display type and
 * has no count or selectable items.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Summary
{
	public class CadIncidentSummaryViewModel : CadIncidentItemsBaseChild, IParameterizedViewModel<ICadIncident, CadIncidentDetailsViewModel>
	{
		private CadIncidentDetailsViewModel _details;

		public CadIncidentSummaryViewModel(
			ILogger<CadIncidentSummaryViewModel> logger,
			IUiContext context
		) : base(logger, context, Resources.Cad_Overview)
		{
		}

		public CadIncidentDetailsViewModel Details
		{
			get => _details;
			private set => SetProperty(ref _details, value);
		}

		public void Initialize(ICadIncident incident, CadIncidentDetailsViewModel details)
		{
			// The base is initialised with the incident before the details are attached.
			base.Initialize(incident);

			Details = details;
			// Details is set before Subscribe; Destroy uses a null check, so destroying before
			// Initialize never touches a missing Details.
			Details.Subscribe(this);
		}

		public override string NoContentText => Resources.Cad_OverviewNoContent;
		public override string Icon => "IconCards";
		public override bool HasCount => false;
		public override IViewModel SelectedItem { get; set; }
		/// <summary>
		/// State is always set to Populated, whatever the incident holds.
		/// </summary>
		protected override void UpdateState() => State = ChildState.Populated;
		public override DisplayType? ForcedDisplayType => DisplayType.Full;
		/// <summary>
		/// Both selection methods do nothing because the tab has no items to select.
		/// </summary>
		public override void SelectDefault() { }
		public override void SelectItemById(string id) { }

		public override void Destroy()
		{
			base.Destroy();
			Details?.UnSubscribe(this);
		}
	}
}
