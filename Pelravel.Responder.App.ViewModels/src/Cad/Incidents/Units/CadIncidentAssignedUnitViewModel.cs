/*
 * Wraps one unit assigned to an incident for display, copying its status, agency, primary flag,
 * last update time and map icon out of the model in Refresh. Each value prefers the live unit
 * (model.Unit) and falls back to the assignment record's own field when the unit or its value is
 * null. The constructor subscribes to the model's ContentChanged and the unit's LocationUpdated
 * and runs Refresh once; later updates are queued on the UI dispatcher. Destroy detaches those
 * handlers, drops any detail subscription, tears down Fields and closes an open detail tab.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Units
{
	public class CadIncidentAssignedUnitViewModel : BaseViewModel, IUpdatableFilteredUnit, ITabDetail, IFilterable
	{
		/// <summary>
		/// The assignment record; every displayed property below is read from it or from its Unit.
		/// </summary>
		private readonly ICadIncidentAssignedUnit _model;
		private readonly ICadIncident _incident;
		private readonly IUiContext _uiContext;
		private readonly ICadIdentityService _cadIdentityService;

		private bool isPrimary;
		private bool isIncidentCurrent;
		private bool detailsAvailable;
		private IMapIconDefinition iconDefinition;
		private CadMonitorSearchFilter filter;
		private StatusCategoryCode statusCategoryCode;
		private string agencyCode;
		private bool isInUserAgencyOrUnknown;
		private string statusAbbreviation;
		private string statusComment;
		private DateTimeOffset? lastUpdatedTime;

		public event EventHandler Updated;
		public event EventHandler IsPrimaryUpdated;

		public CadIncidentAssignedUnitViewModel(
			ICadIncidentAssignedUnit model,
			ICadIncident incident,
			IUiContext context,
			ICadIdentityService cadIdentityService
		)
		{
			_model = model;
			_incident = incident;

			Unit = model.Unit;
			Fields = new CadUnitFieldsViewModel(model.Unit, context.LoggerFactory.CreateLogger<CadUnitFieldsViewModel>(), context);

			_uiContext = context;
			_cadIdentityService = cadIdentityService;

			// Handlers are attached before the first Refresh, and Destroy detaches the same two;
			// without a unit only ContentChanged drives updates.
			_model.ContentChanged += UnitChanged;
			if (Unit != null)
			{
				Unit.LocationUpdated += LocationChanged;
			}

			// The first Refresh runs synchronously, so every property is filled before the
			// constructor returns.
			Refresh();
		}

		public string DetailTitle => Resources.Cad_Unit;

		public bool IsMapItem => true;

		public bool IsPrimary
		{
			get => isPrimary;
			private set
			{
				// IsPrimaryUpdated is raised only when SetProperty returns true, so a Refresh with
				// an unchanged flag raises nothing.
				if (SetProperty(ref isPrimary, value, nameof(IsPrimary)))
				{
					IsPrimaryUpdated?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public bool IsIncidentCurrent
		{
			get => isIncidentCurrent;
			private set
			{
				// A change to IsIncidentCurrent also raises IsPrimaryUpdated, so that event's
				// listeners are told about both flags.
				if (SetProperty(ref isIncidentCurrent, value, nameof(IsIncidentCurrent)))
				{
					IsPrimaryUpdated?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		public bool DetailsAvailable
		{
			get => detailsAvailable;
			set { SetProperty(ref detailsAvailable, value); }
		}

		public IMapIconDefinition IconDefinition
		{
			get => iconDefinition;
			private set { SetProperty(ref iconDefinition, value); }
		}

		public string CallSign => _model.CallSign;

		public ICadUnit Unit { get; }

		public CadMonitorSearchFilter Filter
		{
			get => filter;
			private set { SetProperty(ref filter, value); }
		}

		public StatusCategoryCode StatusCategoryCode
		{
			get => statusCategoryCode;
			private set
			{
				// The StatusAbbreviation notification below is raised every time this setter runs,
				// even when the code is unchanged.
				SetProperty(ref statusCategoryCode, value);
				RaisePropertyChanged(nameof(StatusAbbreviation));
			}
		}

		public string AgencyCode
		{
			get => agencyCode;
			private set { SetProperty(ref agencyCode, value); }
		}

		public bool IsInUserAgencyOrUnknown
		{
			get => isInUserAgencyOrUnknown;
			private set { SetProperty(ref isInUserAgencyOrUnknown, value); }
		}

		public CadUnitFieldsViewModel Fields { get; }

		public string StatusAbbreviation
		{
			get => statusAbbreviation;
			set { SetProperty(ref statusAbbreviation, value); }
		}

		public string StatusComment
		{
			get => statusComment;
			private set { SetProperty(ref statusComment, value); }
		}

		public DateTimeOffset? LastUpdatedTime
		{
			get => lastUpdatedTime;
			private set { SetProperty(ref lastUpdatedTime, value); }
		}

		private void UnitChanged(object sender, EventArgs e)
		{
			// Refresh is queued on the UI dispatcher instead of running in the handler, so
			// property changes and the Updated event come from the dispatcher.
			_uiContext.DispatchService.InvokeAsync(Refresh);
		}

		public void Refresh()
		{
			// Example: the unit has no StatusCategory but the assignment has one, so the
			// assignment's is used; if both are null the code becomes None.
			var statusCategory = _model.Unit?.StatusCategory ?? _model.StatusCategory;
			StatusCategoryCode = statusCategory != null ? statusCategory.Code1.GetEnumMemberFromValue<StatusCategoryCode>() : StatusCategoryCode.None;

			// These are optional. please be careful to ensure permissions are checks before exposing them to the UI;
			StatusAbbreviation = _model.Unit?.Status?.Code1 ?? _model.Status?.Code1;
			StatusComment = _model.Unit?.LastUnitComment;
			DetailsAvailable = _model.Unit?.DetailsAvailable ?? false;
			LastUpdatedTime = _model.Unit?.WhenStatusDeclared ?? _model.WhenStatusDeclared;

			IsPrimary = _model.IsPrimary;
			// True when the unit's current incident key equals this incident's key; any null link
			// in that chain compares against null, which is false unless this incident's key is
			// null too.
			IsIncidentCurrent = Equals(_incident.IncidentDispatchKey, _model.Unit?.AssignedIncidents?.AssignedIncident?.Incident?.IncidentDispatchKey);

			if (_model.Agency != null)
			{
				// With an agency present the code falls back from Code1 to AgencyAlias to
				// AgencyKey; with no agency the unit counts as in the user's agency and has no
				// code.
				AgencyCode = _model.Agency?.Code1 ?? _model.AgencyAlias ?? _model.AgencyKey;
				IsInUserAgencyOrUnknown = _model.Agency.IsInUserAgencyOrUnknown(_cadIdentityService);
			}
			else
			{
				AgencyCode = null;
				IsInUserAgencyOrUnknown = true;
			}

			// The icon is rebuilt on every content change as well as on LocationUpdated.
			UpdateMapIcon();

			// Incident-specific fields are shown only while the unit is not currently on this
			// incident.
			Fields.ShowIncidentFields = !IsIncidentCurrent;

			// Raised last, so listeners see every property already updated.
			Updated?.Invoke(this, EventArgs.Empty);
		}

		private void LocationChanged(object sender, EventArgs e)
		{
			_uiContext.DispatchService.InvokeAsync(UpdateMapIcon);
		}

		private void UpdateMapIcon()
		{
			// Null when the model, unit or icon is absent.
			IconDefinition = _model?.Unit?.Icon?.ToMapIconDefinition(56d);
		}

		public void InitialiseFilter(CadMonitorSearchFilter filter = null)
		{
			// Calling with no argument clears the filter.
			Filter = filter;
		}

		public void Destroy()
		{
			// Handlers are detached first so no further refreshes are queued once teardown starts.
			if (_model.Unit != null)
			{
				_model.Unit.LocationUpdated -= LocationChanged;
			}

			_model.ContentChanged -= UnitChanged;

			// Balances the Subscribe from OnDetailsOpened in case the details are still open.
			_model.Unit?.Unsubscribe(this);

			Fields.Destroy();
			// Any detail tab showing this unit is closed last.
			_uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
		}

		public bool ContainsText(string textFilter)
		{
			// The text search covers only the call sign, status abbreviation and status comment.
			return FilterUtil.ContainsAnyFilterText(
				textFilter,
				CallSign,
				StatusAbbreviation,
				StatusComment
			);
		}

		public void OnDetailsOpened()
		{
			// Subscribes while the detail panel is open; OnDetailsClosed and Destroy remove it.
			_model.Unit?.Subscribe(this);
		}

		public void OnDetailsClosed()
		{
			_model.Unit?.Unsubscribe(this);
		}
	}
}
