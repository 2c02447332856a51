/*
 * Works out which incident actions the current unit may take, as eleven boolean flags. They are
 * recomputed from the session's booking state, monitored areas, feature switches, the incident's
 * own permissions and its report-number settings. Initialize stores the incident and subscribes to
 * session, unit, current-incident, pending-transaction, provisioning and incident-content events.
 * Each handler queues UpdateState on the UI dispatcher instead of running it on the raising
 * thread. UpdateState refreshes two cached inputs, recomputes every flag, notifies each flag that
 * moved, and raises one StateChanged if any did. Destroy unsubscribes and stops any later
 * Initialize from subscribing again.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents;

public class CadIncidentPermissionsViewModel : BaseLoggingViewModel, ICadIncidentPermissionsViewModel,
	IParameterizedViewModel<ICadIncident>, IDestructible
{
	private readonly ICadService _cadService;
	private readonly ICadProvisioningService _provisioningService;
	private readonly IFeatureService _featureService;
	private readonly ICurrentUnitUpdateService _currentUnitUpdateService;

	/// <summary>
	/// Cached by UpdateState from the session's monitor areas and read only by
	/// CalculateCanShowOnMonitor.
	/// </summary>
	private bool _isInMonitoredAreas;
	/// <summary>
	/// Cached by UpdateState and shared by most calculations, so it must be refreshed before any of
	/// them run.
	/// </summary>
	private bool _isBookedOn;
	private bool _canEdit;
	private bool _canSelfAssign;
	private bool _canComment;
	private bool _canShowOnMonitor;
	private bool _canShowFullDetails;
	private bool _canShowReportNumbers;
	private bool _canShowReports;
	private bool _canShowSearch;
	private bool _canSearch;
	private bool _canGenerateReportNumber;
	private bool _canGenerateCaseNumber;
	/// <summary>
	/// Set by Destroy and checked by StartListening, so a destroyed instance never re-subscribes.
	/// </summary>
	private bool _isDestroyed;

	/// <summary>
	/// Raised at most once per UpdateState, and only when at least one flag changed value.
	/// </summary>
	public event EventHandler StateChanged;

	public CadIncidentPermissionsViewModel(
		ILogger<CadIncidentPermissionsViewModel> logger,
		IUiContext uiContext,
		ICadService cadService,
		ICadProvisioningService provisioningService,
		IFeatureService featureService,
		ICurrentUnitUpdateService currentUnitUpdateService) : base(logger, uiContext)
	{
		_cadService = cadService;
		_provisioningService = provisioningService;
		_featureService = featureService;
		_currentUnitUpdateService = currentUnitUpdateService;
	}

	/// <summary>
	/// Incident must be assigned before StartListening, which subscribes to the incident's
	/// ContentsChanged and runs the first UpdateState. Every calculation dereferences Incident.
	/// </summary>
	public void Initialize([NotNull] ICadIncident model)
	{
		Incident = model;
		StartListening();
	}

	public ICadIncident Incident { get; private set; }

	/// <summary>
	/// The flags have no setters. Only UpdateState changes their backing fields, through
	/// UpdateProperty, so reads always reflect the latest computation.
	/// </summary>
	public bool CanEdit => _canEdit;

	public bool CanSelfAssign => _canSelfAssign;

	public bool CanComment => _canComment;

	public bool CanShowOnMonitor => _canShowOnMonitor;

	public bool CanShowFullDetails => _canShowFullDetails;

	public bool CanShowReportNumbers => _canShowReportNumbers;

	public bool CanShowReports => _canShowReports;

	public bool CanShowSearch => _canShowSearch;

	public bool CanSearch => _canSearch;

	public bool CanGenerateReportNumber => _canGenerateReportNumber;

	public bool CanGenerateCaseNumber => _canGenerateCaseNumber;

	private void StartListening()
	{
		if (_isDestroyed)
		{
			return;
		}

		_cadService.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
		_cadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
		_cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;
		_currentUnitUpdateService.CurrentUnitPendingTransactionChanged += CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged;
		_provisioningService.StateChanged += ProvisioningServiceOnStateChanged;
		Incident.ContentsChanged += IncidentOnContentsChanged;

		// Computes the initial flags synchronously on the caller's thread; later changes arrive
		// through the dispatcher.
		UpdateState();
	}

	private void StopListening()
	{
		_cadService.CurrentSession.CadStateChanged -= CurrentSessionOnCadStateChanged;
		_cadService.CurrentUnitChanged -= CadServiceOnCurrentUnitChanged;
		_cadService.CurrentIncidentChanged -= CadServiceOnCurrentIncidentChanged;
		_currentUnitUpdateService.CurrentUnitPendingTransactionChanged -= CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged;
		_provisioningService.StateChanged -= ProvisioningServiceOnStateChanged;
		Incident.ContentsChanged -= IncidentOnContentsChanged;
	}

	private void IncidentOnContentsChanged(object sender, EventArgs e)
	{
		DispatchUpdateState();
	}

	private void CurrentSessionOnCadStateChanged(object sender, CadState e)
	{
		DispatchUpdateState();
	}

	private void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs<Services.Cad.Models.Unit.ICadUnit> e)
	{
		DispatchUpdateState();
	}

	private void CadServiceOnCurrentIncidentChanged(object sender, EntityChangeArgs<ICadIncident> e)
	{
		DispatchUpdateState();
	}

	private void ProvisioningServiceOnStateChanged(object sender, EventArgs e)
	{
		DispatchUpdateState();
	}

	private void CurrentUnitUpdateServiceOnCurrentUnitPendingTransactionChanged(object sender, EventArgs e)
	{
		// Queues UpdateState exactly as DispatchUpdateState does. This lets CalculateCanSelfAssign
		// see IsUpdateInProgress change.
		_uiContext.DispatchService.InvokeAsync(UpdateState);
	}

	private void DispatchUpdateState()
	{
		// The InvokeAsync result is not awaited, so the handler returns at once. A burst of events
		// queues several updates, but flags that did not change raise no notices.
		_uiContext.DispatchService.InvokeAsync(UpdateState);
	}

	public void UpdateState()
	{
		var anyPropertyChanged = false;

		// These two cached inputs are read by the calculations below, so they have to be refreshed
		// first.
		_isBookedOn = _cadService.CurrentSession.CadState == CadState.BookedOn;
		_isInMonitoredAreas = _cadService.CurrentSession.IsInMonitorAreas(Incident.Area?.Id);

		UpdateProperty(ref _canShowFullDetails, CalculateCanShowFullDetails(), nameof(CanShowFullDetails),
			ref anyPropertyChanged);
		UpdateProperty(ref _canShowOnMonitor, CalculateCanShowOnMonitor(), nameof(CanShowOnMonitor),
			ref anyPropertyChanged);
		UpdateProperty(ref _canEdit, CalculateCanEdit(), nameof(CanEdit), ref anyPropertyChanged);
		UpdateProperty(ref _canSelfAssign, CalculateCanSelfAssign(), nameof(CanSelfAssign), ref anyPropertyChanged);
		UpdateProperty(ref _canComment, CalculateCanComment(), nameof(CanComment), ref anyPropertyChanged);
		UpdateProperty(ref _canShowReportNumbers, CalculateCanShowReportNumbers(), nameof(CanShowReportNumbers),
			ref anyPropertyChanged);
		UpdateProperty(ref _canShowReports, CalculateCanShowReports(), nameof(CanShowReports), ref anyPropertyChanged);
		UpdateProperty(ref _canShowSearch, CalculateCanShowSearch(), nameof(CanShowSearch), ref anyPropertyChanged);
		UpdateProperty(ref _canSearch, CalculateCanSearch(), nameof(CanSearch), ref anyPropertyChanged);
		UpdateProperty(ref _canGenerateReportNumber, CalculateCanGenerateReportNumber(), nameof(CanGenerateReportNumber),
			ref anyPropertyChanged);
		UpdateProperty(ref _canGenerateCaseNumber, CalculateCanGenerateCaseNumber(), nameof(CanGenerateCaseNumber),
			ref anyPropertyChanged);

		// For example, if only CanComment flips, one PropertyChanged for CanComment is raised
		// followed by a single StateChanged.
		if (anyPropertyChanged)
		{
			StateChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	private bool CalculateCanShowFullDetails()
	{
		return _isBookedOn && !Incident.IsClosed;
	}

	private bool CalculateCanShowOnMonitor()
	{
		// Not gated on booking. A populated incident shows on the monitor if it is the unit's own
		// or lies in a monitored area.
		return Incident.IsPopulated && (Incident.IsMyIncident || _isInMonitoredAreas);
	}

	private bool CalculateCanEdit()
	{
		return _isBookedOn && Incident.Permissions.CanEdit;
	}

	private bool CalculateCanSelfAssign()
	{
		// All five must hold: booked on, the incident allows self-assignment, a current unit
		// exists, that unit has no current incident, and no unit update is pending.
		return _isBookedOn && Incident.Permissions.CanSelfAssign
		                   && _cadService.CurrentUnit is not null && _cadService.CurrentIncident is null &&
		                   !_currentUnitUpdateService.IsUpdateInProgress;
	}

	private bool CalculateCanComment()
	{
		return _isBookedOn && Incident.Permissions.CanComment;
	}

	private bool CalculateCanShowReportNumbers()
	{
		// Follows the incident's own report-number setting only, whatever the booking state.
		return Incident.ReportNumbers.ShowReportNumbers;
	}

	private bool CalculateCanShowReports()
	{
		// Needs forms or any note type enabled, and the incident must be the unit's recent or
		// current one. It does not depend on booking.
		return (_featureService.IsFormsEnabled() || _featureService.GetEnabledNoteType() != NoteType.None) &&
		       Incident.IsMyRecentOrCurrent;
	}

	private bool CalculateCanShowSearch()
	{
		// Like reports, this needs the search feature and a recent or current incident, but not
		// booking.
		return _featureService.IsSearchEnabled() && Incident.IsMyRecentOrCurrent;
	}

	private bool CalculateCanSearch()
	{
		return _isBookedOn && Incident.Permissions.CanSearch;
	}

	private bool CalculateCanGenerateReportNumber()
	{
		return _isBookedOn && Incident.ReportNumbers.CanGenerateReportNumber;
	}

	private bool CalculateCanGenerateCaseNumber()
	{
		return _isBookedOn && Incident.ReportNumbers.CanGenerateCaseNumber;
	}

	/// <summary>
	/// ORs into hasChanges, so once any property has changed the flag stays true for the rest of
	/// UpdateState.
	/// </summary>
	protected void UpdateProperty<T>(ref T storage, T value, string propertyName, ref bool hasChanges)
	{
		var changed = SetProperty(ref storage, value, propertyName);

		hasChanges |= changed;
	}

	public void Destroy()
	{
		// Setting the flag before unsubscribing means a later Initialize does not subscribe again
		// or recompute.
		_isDestroyed = true;

		StopListening();
	}
}
