/*
 * Fills a table of extra incident facts: created and updated times, incident number, nature,
 * modifying circumstances, source and closed state. It also lets the user copy the incident
 * number. Initialize takes the report numbers and permissions from the parent details view model,
 * while the incident itself arrives through the base class. Both the initialized and the changed
 * hooks lead into RefreshContent. There are no selectable items, so the selection members do
 * nothing and the state is always Populated.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Base;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.ReportNumber;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Responsive;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.AdditionalDetails;

public class CadIncidentAdditionalDetailsViewModel : CadIncidentItemsBaseChild, IParameterizedViewModel<ICadIncidentDetailsViewModel>, IViewModel
{
	private DateTimeOffset? _createdDateTime;

	private DateTimeOffset? _lastUpdatedDateTime;

	private string _incidentNumber;

	private string _nature;

	private bool _isClosed;

	private string _modifyingCircumstances;

	private string _source;

	private ICommand _copyIncidentNumberCommand;

	public DateTimeOffset? CreatedDateTime
	{
		get
		{
			return _createdDateTime;
		}
		private set
		{
			SetProperty(ref _createdDateTime, value, "CreatedDateTime");
		}
	}

	public DateTimeOffset? LastUpdatedDateTime
	{
		get
		{
			return _lastUpdatedDateTime;
		}
		private set
		{
			SetProperty(ref _lastUpdatedDateTime, value, "LastUpdatedDateTime");
		}
	}

	/// <summary>
	/// Computed from IsClosed with no backing field, so the IsClosed setter raises this property's
	/// change notice itself.
	/// </summary>
	public string LastUpdatedLabel
	{
		get
		{
			if (!IsClosed)
			{
				return Resources.Cad_LastUpdated;
			}
			return Resources.Cad_AdditionalClosed;
		}
	}

	public string IncidentNumber
	{
		get
		{
			return _incidentNumber;
		}
		private set
		{
			SetProperty(ref _incidentNumber, value, "IncidentNumber");
		}
	}

	public string Nature
	{
		get
		{
			return _nature;
		}
		private set
		{
			SetProperty(ref _nature, value, "Nature");
		}
	}

	public bool IsClosed
	{
		get
		{
			return _isClosed;
		}
		private set
		{
			// SetProperty returns true only on an actual change, so the label notice fires only
			// when the incident switches between open and closed.
			if (SetProperty(ref _isClosed, value, "IsClosed"))
			{
				RaisePropertyChanged("LastUpdatedLabel");
			}
		}
	}

	public string ModifyingCircumstances
	{
		get
		{
			return _modifyingCircumstances;
		}
		private set
		{
			SetProperty(ref _modifyingCircumstances, value, "ModifyingCircumstances");
		}
	}

	public string Source
	{
		get
		{
			return _source;
		}
		private set
		{
			SetProperty(ref _source, value, "Source");
		}
	}

	public ICadReportNumbersViewModel ReportNumbersViewModel { get; private set; }

	/// <summary>
	/// Built on first read and cached afterwards. The extra log scope adds the incident held in
	/// _incident to the command's logging.
	/// </summary>
	public ICommand CopyIncidentNumberCommand => _copyIncidentNumberCommand ?? (_copyIncidentNumberCommand = CreateCommand(UserAction.CadCopyIncidentNumber, CopyIncidentNumber).WithAdditionalScopes(delegate(ILogScope s)
	{
		s.Incident(_incident);
	}));

	public CadIncidentAdditionalDetailsViewModel(ILogger<CadIncidentAdditionalDetailsViewModel> logger, IUiContext context)
		: base(logger, context, Resources.Cad_MoreInformation)
	{
	}

	private void CopyIncidentNumber()
	{
		// Copies whatever IncidentNumber holds, which stays null until RefreshContent has seen an
		// incident.
		_uiContext.ClipboardManager.SetText(IncidentNumber, showToast: true);
	}

	public override string NoContentText => string.Empty;

	public override bool HasCount => false;

	public override string Icon => "IconInformation";

	/// <summary>
	/// There are no items to pick, so reads always return null and writes are ignored.
	/// </summary>
	public override IViewModel SelectedItem
	{
		get
		{
			return null;
		}
		set
		{
		}
	}

	public override DisplayType? ForcedDisplayType => DisplayType.Master;

	public void Initialize(ICadIncidentDetailsViewModel details)
	{
		// The report numbers are taken from the parent as given, and its permissions are passed to
		// the base Initialize.
		ReportNumbersViewModel = details.ReportNumbers;
		Initialize(details.Permissions);
	}

	protected override void OnCadIncidentInitialized(ICadIncident cadIncident)
	{
		base.OnCadIncidentInitialized(cadIncident);
		// Reuses the change path so the first incident fills the fields exactly as later updates
		// do.
		OnCadIncidentChanged(cadIncident);
	}

	protected override void OnCadIncidentChanged(ICadIncident cadIncident)
	{
		// The fields are refreshed first, so the base hook runs with the new values already in
		// place.
		RefreshContent();
		base.OnCadIncidentChanged(cadIncident);
	}

	private void RefreshContent()
	{
		// Reads the _incident field rather than the hook's parameter. When that field is null,
		// every previous value stays.
		if (_incident != null)
		{
			CreatedDateTime = _incident.Created;
			LastUpdatedDateTime = _incident.WhenUpdated;
			IncidentNumber = _incident.IncidentNumber;
			Nature = _incident.Nature?.Nature?.DisplayStringPreferDisplayValue();
			ModifyingCircumstances = _incident.Nature?.ModifyingCircumstance?.ToDisplayString();
			IsClosed = _incident.IsClosed;
			Source = _incident.Source?.ToDisplayString();
		}
	}

	public override void SelectDefault()
	{
	}

	public override void SelectItemById(string id)
	{
	}

	protected override void UpdateState()
	{
		// With nothing to load, every update reports Populated, even before any incident has
		// arrived.
		State = ChildState.Populated;
	}
}
