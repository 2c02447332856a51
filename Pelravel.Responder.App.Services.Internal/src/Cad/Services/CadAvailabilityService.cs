/*
 * Mirrors the CAD service's current incident as three lock-guarded values: its key, whether
 * details are available, and its first case number. Every current-incident change triggers a
 * recompute. A single availability event is raised if any value differs, and Dispose removes the
 * subscription.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public class CadAvailabilityService : ICadAvailabilityService, IDisposable
{
	private readonly ICadService _cadService;
	private readonly object _lock;

	private bool _hasCurrentIncidentWithDetails;
	private ICadIncidentKey? _currentIncidentKey;
	private string? _firstCaseNumber;

	public CadAvailabilityService(ICadService cadService)
	{
		_cadService = cadService;

		_lock = new();

		_cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;

		// Synchronises the initial state at construction; an event raised here reaches no one,
		// since no handler can be attached yet.
		UpdateCurrentIncident();
	}

	public event EventHandler? CurrentIncidentAvailabilityChanged;

	public ICadIncidentKey? CurrentIncidentKey
	{
		get
		{
			lock (_lock)
			{
				return _currentIncidentKey;
			}
		}
	}

	public bool HasCurrentIncidentWithDetails
	{
		get
		{
			lock (_lock)
			{
				return _hasCurrentIncidentWithDetails;
			}
		}
	}

	public string? FirstCaseNumber
	{
		get
		{
			lock (_lock)
			{
				return _firstCaseNumber;
			}
		}
	}

	private void CadServiceOnCurrentIncidentChanged(object? sender, EntityChangeArgs<ICadIncident?> e)
	{
		UpdateCurrentIncident();
	}

	private void UpdateCurrentIncident()
	{
		var fireEvent = false;

		// Values are read from the CAD service outside the lock; only comparing and storing them
		// happens under it.
		var currentIncident = _cadService.CurrentIncident;
		var currentKey = currentIncident?.IncidentDispatchKey;
		var detailsAvailable = currentIncident?.DetailsAvailable ?? false;
		var caseNumber = currentIncident?.ReportNumbers.CaseNumbers.FirstOrDefault();

		lock (_lock)
		{
			if (!Equals(_currentIncidentKey, currentKey))
			{
				_currentIncidentKey = currentKey;
				fireEvent = true;
			}

			// Details count only when there is a current incident, so having no incident always
			// gives false.
			var hasDetails = currentKey is not null && detailsAvailable;

			if (!Equals(_hasCurrentIncidentWithDetails, hasDetails))
			{
				_hasCurrentIncidentWithDetails = hasDetails;
				fireEvent = true;
			}

			if(!Equals(_firstCaseNumber,caseNumber))
			{
				_firstCaseNumber = caseNumber;
				fireEvent = true;
			}
		}

		// Raised once after the lock is released, however many values changed, so handlers never
		// run while the lock is held.
		if (fireEvent)
		{
			CurrentIncidentAvailabilityChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public void Dispose()
	{
		_cadService.CurrentIncidentChanged -= CadServiceOnCurrentIncidentChanged;
	}
}
